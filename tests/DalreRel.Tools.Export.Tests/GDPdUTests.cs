/*
 * Exports a definition from a database served by SqlServerStandIn into index.xml files and checks
 * the result. DefinitionServer, an xUnit class fixture, copies the prepared database files into
 * its own temporary folder, starts the server once for all tests of GDPdUTests and deletes the
 * folder when they finish. Each test writes into its own subfolder of that folder, so files
 * created for one test do not change the media another test finds. Export returns the text
 * GDPdU.ExportToIndexXml reports, which is empty in the cases the tests treat as success, and
 * loads index.xml only when the file exists.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;
using Program.Tests;
using Xunit;

namespace DalreRel.Tools.Export.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in from bin/ on a free 127.0.0.1 port with a copy of 010's demo
    /// definition database, and stops it after the tests.
    /// </summary>
    public class DefinitionServer : IDisposable
    {
        /// <summary>
        /// Public so tests can create media folders and read index.xml under the same root the
        /// fixture deletes.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "gdpdu-" + Guid.NewGuid().ToString("N"));
        public readonly string Connection;
        private readonly SqlServerStandIn _server;

        public DefinitionServer()
        {
            string root = SqlServerStandIn.Root;
            string data = Path.Combine(Folder, "sqlserver");
            Directory.CreateDirectory(data);
            // The prepared files are copied, so each run starts from the unchanged files under
            // Root.
            foreach (string file in Directory.GetFiles(Path.Combine(root, "010_DalreRelToolsExport", "sqlserver")))
            {
                File.Copy(file, Path.Combine(data, Path.GetFileName(file)));
            }
            _server = new SqlServerStandIn(data);
            // _server.Server carries the host with the port after a comma; the missing-definition
            // test expects that text in its error message.
            Connection = string.Format("server={0};database=draderex;user id=sa;password=x", _server.Server);
        }

        public void Dispose()
        {
            // The server is stopped before its data folder is deleted, since it works on the files
            // inside it.
            _server.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    public class GDPdUTests : IClassFixture<DefinitionServer>
    {
        private const string ExportId = "6f9619ff-8b86-d011-b42d-00c04fc964ff";
        private readonly DefinitionServer _server;

        public GDPdUTests(DefinitionServer server)
        {
            _server = server;
        }

        private string Export(string exportid, string folder, out XmlDocument index)
        {
            string filename = Path.Combine(_server.Folder, folder, "index.xml");
            string results = new GDPdU().ExportToIndexXml(_server.Connection, exportid, filename);
            index = null;
            if (File.Exists(filename))
            {
                // A null XmlResolver loads the file without fetching the DTD it references, and
                // PreserveWhitespace keeps the whitespace-only record delimiter that the CR LF
                // assertion reads.
                index = new XmlDocument { XmlResolver = null, PreserveWhitespace = true };
                index.Load(filename);
            }
            return results;
        }

        [Fact]
        public void ExportOfTwoTablesWithForeignKeyWritesIndexValidAgainstTheDtd()
        {
            XmlDocument index;
            Assert.Equal("", Export(ExportId, "virtual", out index));

            // Checked apart from the code's own validation: the DTD written beside index.xml accepts it.
            int errors = 0;
            // Validation needs DtdProcessing.Parse and an XmlUrlResolver so the reader can open
            // the DTD by its relative system id beside index.xml; every warning or error raised
            // while reading adds one to errors.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, ValidationType = ValidationType.DTD, XmlResolver = new XmlUrlResolver() };
            settings.ValidationEventHandler += (sender, e) => errors++;
            using (XmlReader reader = XmlReader.Create(Path.Combine(_server.Folder, "virtual", "index.xml"), settings))
            {
                // Reading to the end is what drives validation, so the loop needs no body.
                while (reader.Read())
                {
                }
            }
            Assert.Equal(0, errors);
            Assert.Equal("DataSet", index.DocumentType.Name);
            Assert.Equal("gdpdu-01-08-2002.dtd", index.DocumentType.SystemId);

            // No destination folder: one virtual media holds both tables.
            Assert.Equal("Virtual", index.SelectSingleNode("/DataSet/Media/Name").InnerText);
            Assert.Equal(2, index.SelectNodes("/DataSet/Media/Table").Count);
            XmlNode kunden = index.SelectSingleNode("//Table[Name='Kunden']");
            Assert.Equal("Kunden.dat", kunden.SelectSingleNode("URL").InnerText);
            Assert.Equal("2", kunden.SelectSingleNode("Range/From").InnerText);
            Assert.Equal(";", kunden.SelectSingleNode("VariableLength/ColumnDelimiter").InnerText);
            Assert.Equal("\r\n", kunden.SelectSingleNode("VariableLength/RecordDelimiter").InnerText);
            // Declared formats: int without length is Numeric, varchar(40), decimal(12,2), datetime.
            Assert.Equal("KDNR", kunden.SelectSingleNode("VariableLength/VariablePrimaryKey/Name").InnerText);
            Assert.Equal("0", kunden.SelectSingleNode("VariableLength/VariablePrimaryKey/Numeric/Accuracy").InnerText);
            Assert.Equal("40", kunden.SelectSingleNode("VariableLength/VariableColumn[Name='NAME']/MaxLength").InnerText);
            Assert.Equal("2", kunden.SelectSingleNode("VariableLength/VariableColumn[Name='UMSATZ']/Numeric/Accuracy").InnerText);
            Assert.Equal("DD.MM.YYYY", kunden.SelectSingleNode("VariableLength/VariableColumn[Name='ANGELEGT']/Date/Format").InnerText);
            Assert.Null(kunden.SelectSingleNode("VariableLength/ForeignKey"));

            // Only Rechnungen carries a ForeignKey, naming KDNR and the Kunden table it
            // references.
            XmlNode foreignkey = index.SelectSingleNode("//Table[Name='Rechnungen']/VariableLength/ForeignKey");
            Assert.Equal("KDNR", foreignkey.SelectSingleNode("Name").InnerText);
            Assert.Equal("Kunden", foreignkey.SelectSingleNode("References").InnerText);
        }

        /// <summary>
        /// The subfolder holding Kunden.dat becomes a media with just that table, while Leer has no
        /// data file and gives a media without tables; the export's own validation then reports an
        /// error that mentions Media, though index.xml is still written.
        /// </summary>
        [Fact]
        public void MediaFoldersTakeTheirDataFilesAndAnEmptyMediaFailsValidation()
        {
            // FilePath "gdpdu_out" is read beside index.xml; each subfolder is a media.
            string media = Path.Combine(_server.Folder, "media", "gdpdu_out");
            Directory.CreateDirectory(Path.Combine(media, "2024"));
            Directory.CreateDirectory(Path.Combine(media, "Leer"));
            // An empty Kunden.dat is enough: the file's presence, not its content, puts the table
            // into that media.
            File.WriteAllText(Path.Combine(media, "2024", "Kunden.dat"), "");

            XmlDocument index;
            string results = Export(ExportId, "media", out index);

            XmlNode full = index.SelectSingleNode("/DataSet/Media[Name='2024']");
            Assert.Equal(1, full.SelectNodes("Table").Count);
            Assert.Equal("Kunden", full.SelectSingleNode("Table/Name").InnerText);
            Assert.Equal(0, index.SelectNodes("/DataSet/Media[Name='Leer']/Table").Count);
            Assert.StartsWith("Error validating file '", results);
            Assert.Contains("Media", results);
        }

        [Fact]
        public void ADestinationFolderWithoutSubfoldersGivesOneVirtualMedia()
        {
            // An existing but empty gdpdu_out is treated like none: one Virtual media with both
            // tables and no error.
            Directory.CreateDirectory(Path.Combine(_server.Folder, "flat", "gdpdu_out"));

            XmlDocument index;
            Assert.Equal("", Export(ExportId, "flat", out index));
            Assert.Equal("Virtual", index.SelectSingleNode("/DataSet/Media/Name").InnerText);
            Assert.Equal(2, index.SelectNodes("/DataSet/Media/Table").Count);
        }

        [Fact]
        public void MissingDefinitionGivesTheBuildersError()
        {
            XmlDocument index;
            // An id with no stored definition returns an error naming the database and server from
            // the connection string and writes no index.xml, so index stays null.
            string results = Export("00000000-0000-0000-0000-000000000001", "missing", out index);

            Assert.StartsWith("Export definition '00000000-0000-0000-0000-000000000001' not found in database 'draderex' on server '127.0.0.1,", results);
            Assert.Null(index);
        }
    }
}
