/*
 * Copies the embedded DTD into the output folder, builds a GDPdU document from a connection and an
 * export id, saves it, then reads the saved file back with DTD validation. Validation results pass
 * through two static fields: _validate resets them before reading, and the event handler fills
 * them in during Read. ExportToIndexXml returns an empty string on success or when Load returns
 * false, and error text otherwise.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace DalreRel.Tools.Export
{
    public static class GDPdUUtilities
    {
        #region public members

        /// <summary>
        /// Name of the DTD copy written into the output folder, where validation of the saved file
        /// resolves it.
        /// </summary>
        public const string DTDSystemId = "gdpdu-01-08-2002.dtd";
        /// <summary>
        /// Set to true at the start of each validation run and cleared by the event handler.
        /// </summary>
        private static bool _valid;
        /// <summary>
        /// Error text for one run; _validate creates it before the handler can append to it.
        /// </summary>
        private static StringBuilder _results;
        public static string ExportToIndexXml(string connection, string exportid, string filename)
        {
            string results = "";
            string currentDirectory = null;
            try
            {
                // A path such as "C:\out\index.xml" gives "C:\out"; a bare file name gives an
                // empty path, which makes directory creation throw into the catch below.
                string path = Path.GetDirectoryName(filename);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                //save current directory
                currentDirectory = Environment.CurrentDirectory;
                //set parent directory for relative access to .dtd file
                Environment.CurrentDirectory = path;
                // Created relative to the changed current directory, so the copy lands beside the
                // output file and replaces any earlier copy.
                using (FileStream fs2 = File.Create(DTDSystemId))
                {
                    using (Stream r = GetStreamDTD())
                    {
                        // The copy is written only when one Read returns every byte; otherwise the
                        // created file stays empty.
                        byte[] xmlFile = new byte[r.Length];
                        if (r.Read(xmlFile, 0, Convert.ToInt32(r.Length)) == r.Length)
                        {
                            fs2.Write(xmlFile, 0, Convert.ToInt32(r.Length));
                            fs2.Flush();
                        }
                    }
                }


                GDPdUDocument gdpdu = new GDPdUDocument();
                // A malformed export id makes the Guid constructor throw FormatException, which is
                // reported through the catch.
                GDPdUParameterBuilder b = new GDPdUParameterBuilder(connection, new Guid(exportid));
                GDPdUDatasetParameter p = b.GetParameter();
                // When Load returns false, nothing is saved or validated and the empty result is
                // returned.
                if (gdpdu.Load(p))
                {
                    //restore current directory for absolute access to xml file
                    Environment.CurrentDirectory = currentDirectory;
                    // Saved only after restoring the caller's directory, so a relative filename
                    // resolves as the caller meant.
                    gdpdu.Save(filename);
                    // The saved file is validated; the DTD is resolved beside it.
                    _validate(filename, out results);
                }
            }
            catch (Exception e)
            {
                // Any exception replaces the result with its message and stack trace.
                results = string.Format("{0}\r\n{1}", e.Message, e.StackTrace);
            }
            finally
            {
                // currentDirectory is null only if an exception came before it was captured.
                Environment.CurrentDirectory = currentDirectory ?? Environment.CurrentDirectory;
            }
            return results;
        }
        /// <summary>
        /// Returns null when no resource has this exact namespace-qualified name.
        /// </summary>
        public static Stream GetStreamDTD()
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("DalreRel.Tools.Export.gdpdu-01-08-2002.dtd");
        }
        #endregion
        #region private members

        /// <summary>
        /// The file path becomes the base URI, so the DTD's relative system id resolves in the
        /// file's folder.
        /// </summary>
        private static XmlReader _createXmlReader(string filename)
        {
            return XmlReader.Create(filename, _createXmlReaderSettings());
        }
        private static XmlReader _createXmlReader(GDPdUDocument gdpdu)
        {
            // Reads from in-memory text with no base URI.
            return XmlReader.Create(new StringReader(gdpdu.Document.OuterXml), _createXmlReaderSettings());
        }
        private static bool _validate(GDPdUDocument gdpdu, out string results)
        {
            XmlReader reader = _createXmlReader(gdpdu);
            return _validate(reader, null, out results);
        }
        private static bool _validate(string filename, out string results)
        {
            XmlReader reader = _createXmlReader(filename);
            return _validate(reader, filename, out results);
        }
        private static bool _validate(XmlReader reader, out string results)
        {
            XmlReaderSettings settings = new XmlReaderSettings
            {
                ProhibitDtd = false,
                ValidationType = ValidationType.DTD
            };
            settings.ValidationEventHandler += xmlReaderSettings_ValidationEventHandler;
            XmlReader r = XmlReader.Create(reader, settings);
            return _validate(r, null, out results);
        }
        private static XmlReaderSettings _createXmlReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings
            {
                ProhibitDtd = false,
                ValidationType = ValidationType.DTD,
                XmlResolver = new XmlUrlResolver()
            };
            settings.ValidationEventHandler += xmlReaderSettings_ValidationEventHandler;
            return settings;
        }
        /// <summary>
        /// Reading to the end drives validation; each DTD error reaches the handler during Read,
        /// and a parse error is appended here.
        /// </summary>
        private static bool _validate(XmlReader reader, string filename, out string results)
        {
            results = "";
            _valid = true;
            // For example "Error validating file 'C:\out\index.xml':".
            _results = new StringBuilder(string.Format("Error validating {0}:\r\n",
                filename == null
                    ? $"reader"
                    : $"file '{filename}'"
                    )
                );
            try
            {
                while (reader.Read())
                {
                    //do nothing
                }
            }
            catch (XmlException e)
            {
                _results.AppendLine(e.Message);
            }
            // Result text is only set when the handler reported an error.
            if (!_valid)
            {
                results = _results.ToString();
            }
            return _valid;
        }
        private static void xmlReaderSettings_ValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e)
        {
            _valid = false;
            _results.AppendFormat("\r\n{0} Line {1}, position {2}.", e.Message, e.Exception.LineNumber, e.Exception.LinePosition);
        }

        #endregion
    }
}
