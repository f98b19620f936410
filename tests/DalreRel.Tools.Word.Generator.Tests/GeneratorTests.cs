using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using DalreRel.Tools;
using DalreRel.Tools.Word.Generator;
using Xunit;

namespace DalreRel.Tools.Word.Generator.Tests
{
    using Document = DocumentFormat.OpenXml.Wordprocessing.Document;
    using File = System.IO.File;
    using Table = DocumentFormat.OpenXml.Wordprocessing.Table;
    using Text = DocumentFormat.OpenXml.Wordprocessing.Text;

    /// <summary>The letter of TestData (text, header, image, table, attached file) generated once.</summary>
    public class LetterFixture : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "wordgen-" + Guid.NewGuid().ToString("N"));
        public readonly string TestData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData");
        public readonly bool Success;
        public readonly Result[] Results;
        public readonly WordprocessingDocument Letter;

        public LetterFixture()
        {
            Directory.CreateDirectory(Folder);
            // letter.xml names logo.png and annex.docx relative to the data folder, as the host's callers do
            Environment.CurrentDirectory = TestData;
            IGenerator generator = new Generator()
            {
                TemplateFile = Path.Combine(TestData, "letter.dotx"),
                DataFile = "letter.xml",
                DestinationFile = Path.Combine(Folder, "letter.docx")
            };
            Success = generator.Generate();
            Results = generator.Results;
            Letter = WordprocessingDocument.Open(generator.DestinationFile, false);
        }

        public void Dispose()
        {
            Letter.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    public class GeneratorTests : IClassFixture<LetterFixture>
    {
        private readonly LetterFixture m_objLetter;

        public GeneratorTests(LetterFixture letter)
        {
            m_objLetter = letter;
        }

        private Body LetterBody
        {
            get { return m_objLetter.Letter.MainDocumentPart.Document.Body; }
        }

        private string NewFile(string name)
        {
            return Path.Combine(m_objLetter.Folder, Guid.NewGuid().ToString("N") + "-" + name);
        }

        private string MakeTemplate(params string[] paragraphs)
        {
            string path = NewFile("tpl.dotx");
            using (var doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Template))
            {
                doc.AddMainDocumentPart().Document = new Document(new Body(paragraphs.Select(s => new Paragraph(new Run(new Text(s))))));
                doc.MainDocumentPart.AddNewPart<DocumentSettingsPart>().Settings = new Settings();
            }
            return path;
        }

        private string MakeData(string content)
        {
            string path = NewFile("data.xml");
            File.WriteAllText(path, "<document xmlns=\"urn:draderex-erp-com:xml-compendium\">" + content + "</document>");
            return path;
        }

        private IGenerator Generate(string template, string data, out bool success)
        {
            IGenerator generator = new Generator() { TemplateFile = template, DataFile = data, DestinationFile = NewFile("out.docx") };
            success = generator.Generate();
            return generator;
        }

        private static string BodyText(string file)
        {
            using (var doc = WordprocessingDocument.Open(file, false))
                return string.Join("\n", doc.MainDocumentPart.Document.Body.Elements<Paragraph>().Select(p => p.InnerText));
        }

        private static int[] Codes(IGenerator generator)
        {
            return generator.Results.Select(r => r.Code).ToArray();
        }

        [Fact]
        public void Generate_TextTokensFillBodyAndHeaderOfADocumentMadeFromTheTemplate()
        {
            Assert.True(m_objLetter.Success);
            Assert.Empty(m_objLetter.Results);
            Assert.Equal(WordprocessingDocumentType.Document, m_objLetter.Letter.DocumentType);
            Assert.Contains(m_objLetter.Letter.MainDocumentPart.DocumentSettingsPart.ExternalRelationships, r => r.RelationshipType.EndsWith("/attachedTemplate"));

            var arrParagraphs = LetterBody.Elements<Paragraph>().ToList();
            Assert.Equal("Dear Ms Smith,", arrParagraphs[0].InnerText);
            // a multi-line value is split by line breaks
            Assert.Equal("Main Street 112345 Springfield", arrParagraphs[1].InnerText);
            Assert.Single(arrParagraphs[1].Descendants<Break>());
            // a token split over two runs
            Assert.Contains(arrParagraphs, p => p.InnerText == "Total: 8 pieces");
            Assert.Equal("Order confirmation", m_objLetter.Letter.MainDocumentPart.HeaderParts.Single().Header.InnerText);
        }

        [Fact]
        public void Generate_ImageTokenBecomesAnInlinePictureSizedFromItsPixels()
        {
            var objParagraph = LetterBody.Elements<Paragraph>().First(p => p.InnerText == "Logo: ");
            var objInline = objParagraph.Descendants<DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline>().Single();
            Assert.Equal(40 * 9525L, objInline.Extent.Cx.Value);
            Assert.Equal(20 * 9525L, objInline.Extent.Cy.Value);
            var sEmbed = objInline.Descendants<DocumentFormat.OpenXml.Drawing.Blip>().Single().Embed.Value;
            Assert.Equal("image/png", m_objLetter.Letter.MainDocumentPart.GetPartById(sEmbed).ContentType);

            // a missing image file leaves the token and warns
            bool fSuccess;
            var generator = Generate(MakeTemplate("Logo: #logo#"), MakeData("<image id=\"logo\">" + NewFile("none.png") + "</image>"), out fSuccess);
            Assert.True(fSuccess);
            Assert.Equal(new[] { (int)EResultCodes.WarningMissingImage }, Codes(generator));
            Assert.Equal("Logo: #logo#", BodyText(generator.DestinationFile));
        }

        [Fact]
        public void Generate_TableTokenFillsHeaderAndOneRowPerDataRow()
        {
            // the token paragraph is removed and the row template replaced by the data rows
            Assert.DoesNotContain(LetterBody.Elements<Paragraph>(), p => p.InnerText.Contains("#items#"));
            var arrRows = LetterBody.Elements<Table>().Single().Elements<TableRow>()
                .Select(r => string.Join("|", r.Elements<TableCell>().Select(c => c.InnerText))).ToArray();
            Assert.Equal(new[] { "Item|Quantity", "Apples|3", "Pears|5" }, arrRows);
        }

        [Fact]
        public void Generate_TableRowsWithOnlyDocumentDataAreSuppressed()
        {
            bool fSuccess;
            var generator = Generate(Path.Combine(m_objLetter.TestData, "letter.dotx"), MakeData(
                "<text id=\"item\">-</text><text id=\"qty\">-</text>" +
                "<table id=\"items\"><header><text id=\"h_item\">Item</text><text id=\"h_qty\">Qty</text></header>" +
                "<rows><row><text id=\"item\">Apples</text><text id=\"qty\">3</text></row><row/></rows></table>"), out fSuccess);

            Assert.True(fSuccess);
            var objSuppressed = generator.Results.Single(r => r.Code == (int)EResultCodes.InfoSuppressedRow);
            Assert.Equal(ResultType.Info, objSuppressed.Type);
            using (var doc = WordprocessingDocument.Open(generator.DestinationFile, false))
                Assert.Equal(2, doc.MainDocumentPart.Document.Body.Elements<Table>().Single().Elements<TableRow>().Count());

            // a table token without a table right after it
            generator = Generate(MakeTemplate("#items#"), MakeData("<table id=\"items\"><rows><row/></rows></table>"), out fSuccess);
            Assert.Equal(new[] { (int)EResultCodes.WarningMissingTable }, Codes(generator));
        }

        [Fact]
        public void Generate_FilesTokenEmbedsTheDocumentAfterAPageBreak()
        {
            var objChunk = LetterBody.Elements<AltChunk>().Single();
            var objBreak = objChunk.PreviousSibling<Paragraph>();
            Assert.Equal(BreakValues.Page, objBreak.Descendants<Break>().Single().Type.Value);
            var objPart = (AlternativeFormatImportPart)m_objLetter.Letter.MainDocumentPart.GetPartById(objChunk.Id);
            using (var objStream = objPart.GetStream())
            using (var objAnnex = WordprocessingDocument.Open(objStream, false))
                Assert.Equal("Annex page: terms and conditions.", objAnnex.MainDocumentPart.Document.Body.InnerText);

            // a missing file leaves the token and warns
            bool fSuccess;
            var generator = Generate(MakeTemplate("#annex#"), MakeData("<files id=\"annex\"><file pagebreak=\"after\">" + NewFile("none.docx") + "</file></files>"), out fSuccess);
            Assert.Equal(new[] { (int)EResultCodes.WarningMissingFile }, Codes(generator));
            Assert.Equal("#annex#", BodyText(generator.DestinationFile));
        }

        [Fact]
        public void Generate_FilesTokenEndingAParagraphIsReplacedByTheDocumentAfterTheText()
        {
            bool fSuccess;
            var generator = Generate(MakeTemplate("See #annex#"), MakeData("<files id=\"annex\"><file pagebreak=\"none\">" +
                Path.Combine(m_objLetter.TestData, "annex.docx") + "</file></files>"), out fSuccess);

            Assert.True(fSuccess);
            Assert.Equal("See ", BodyText(generator.DestinationFile));
            using (var doc = WordprocessingDocument.Open(generator.DestinationFile, false))
                Assert.Equal("See ", doc.MainDocumentPart.Document.Body.Elements<AltChunk>().Single().PreviousSibling<Paragraph>().InnerText);
        }

        [Fact]
        public void Generate_MissingTemplateOrDataIsAnErrorAndWritesNothing()
        {
            string sData = MakeData("<text id=\"name\">World</text>");
            string sTemplate = MakeTemplate("Hello #name#");

            bool fSuccess;
            var generator = Generate(NewFile("none.dotx"), sData, out fSuccess);
            Assert.False(fSuccess);
            Assert.Equal(ResultType.Error, generator.Results.Single().Type);
            Assert.Equal(new[] { (int)EResultCodes.ErrorMissingTemplate }, Codes(generator));
            Assert.False(File.Exists(generator.DestinationFile));

            generator = Generate(sTemplate, NewFile("none.xml"), out fSuccess);
            Assert.False(fSuccess);
            Assert.Equal(new[] { (int)EResultCodes.ErrorMissingData }, Codes(generator));
            Assert.False(File.Exists(generator.DestinationFile));

            string sBadData = NewFile("bad.xml");
            File.WriteAllText(sBadData, "<document xmlns=\"urn:other\"><text id=\"name\">World</text></document>");
            generator = Generate(sTemplate, sBadData, out fSuccess);
            Assert.False(fSuccess);
            Assert.Equal(new[] { (int)EResultCodes.ErrorData }, Codes(generator));

            // the template path must be absolute: it becomes the attachedTemplate relationship
            generator = Generate("letter.dotx", sData, out fSuccess);
            Assert.False(fSuccess);
            Assert.Equal(new[] { (int)EResultCodes.ErrorCreateOutput }, Codes(generator));
        }

        [Fact]
        public void Generate_UnknownTokensAndParametersWarnAndLeaveTheRest()
        {
            bool fSuccess;
            var generator = Generate(MakeTemplate("Hello #name#, #unknown#", "#name|SuppressGaps=maybe# #name|Color=red# #name|bad#"),
                MakeData("<text id=\"name\">World</text>"), out fSuccess);

            Assert.True(fSuccess);
            Assert.Equal("Hello World, #unknown#\nWorld World World", BodyText(generator.DestinationFile));
            Assert.Equal(new[] { (int)EResultCodes.WarningUnknownPlaceholder, (int)EResultCodes.WarningUnknownParameterValue,
                (int)EResultCodes.WarningUnknownParameter, (int)EResultCodes.WarningParameterSyntax }, Codes(generator));
            Assert.All(generator.Results, r => Assert.Equal(ResultType.Warning, r.Type));
            Assert.Contains("#unknown#", generator.Results[0].Message);
        }
    }
}
