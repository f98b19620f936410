/*
 * Runs ConcatVO and InfoVO against real files in a temporary folder. Helpers build source PDFs
 * with PDFsharp and bitmaps with System.Drawing. Each test drives one ConcatVO through the handle
 * from Create, usually Open, additions, then Close and sometimes Destroy. Other helpers reopen the
 * output with PdfReader to read page content streams, the outline tree and the embedded-file name
 * tree. Every call answers with a string array whose first element is a status or a result value,
 * and the second often carries a message. xUnit builds a new instance per test, so each test gets
 * its own folder, which Dispose deletes with everything in it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace DalreRel.Tools.PDF.Tests
{
    /// The jobs of ConcatVO and InfoVO, called as the DRADEREX host calls them: one facade object per call,
    /// the concat object kept behind its handle.
    public class ConcatVOTests : IDisposable
    {
        /// <summary>
        /// A fresh name per instance keeps fixed file names such as a.pdf and out.pdf from
        /// colliding between tests.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "pdf46-" + Guid.NewGuid().ToString("N"));

        public ConcatVOTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The recursive delete removes sources, images and outputs together; every reader in
            // this class is disposed by a using block before a test returns.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Every input and output path is built here, so nothing is written outside the per-test
        /// folder.
        /// </summary>
        private string F(string name)
        {
            return Path.Combine(dir, name);
        }

        // A PDF of A4 pages with the text "<name> page n"; an outline item per page and one attachment.
        private string MakePdf(string name, int pages, bool withOutline = false, string password = null)
        {
            SX.NET.PDFXpansionSDK.EntryPointEx("");
            using (PdfDocument doc = new PdfDocument())
            {
                // The text counts pages from 1 while doc.Pages is indexed from 0, so page i is
                // doc.Pages[i - 1], which is also the outline item's destination.
                for (int i = 1; i <= pages; i++)
                {
                    using (XGraphics gfx = XGraphics.FromPdfPage(doc.AddPage()))
                        gfx.DrawString(name + " page " + i, new XFont("Arial", 20), XBrushes.Black, 50, 100);
                    if (withOutline)
                        doc.Outlines.Add("Chapter " + i, doc.Pages[i - 1]);
                }
                // The attachment is tied to withOutline, so only outlined sources carry note.txt;
                // the first test expects exactly that one attachment, coming from a.pdf.
                if (withOutline)
                    doc.AddEmbeddedFile("note.txt", new MemoryStream(Encoding.ASCII.GetBytes("note")));
                // A user password makes the saved file need it to open; the bad-input test uses
                // this to get a protected source.
                if (password != null)
                    doc.SecuritySettings.UserPassword = password;
                doc.Save(F(name));
            }
            return F(name);
        }

        private string MakeImage(string name, ImageFormat format)
        {
            // 144 x 72 pixels filled red; at 96 dpi that is 1.5 x 0.75 inches, or about 38.1 x
            // 19.05 mm, which InfoVO reports as 38 and 19.
            using (Bitmap bmp = new Bitmap(144, 72))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.Clear(Color.Red);
                bmp.Save(F(name), format);
            }
            return F(name);
        }

        private static int Handle(ConcatVO vo)
        {
            // Create's first element is parsed as the handle every later call takes; if it is not
            // an integer, int.Parse throws and the test fails at once.
            return int.Parse(vo.Create()[0]);
        }

        // The text of page index's content streams, as PDFsharp writes it: "(text) Tj".
        private static string PageText(string file, int index)
        {
            // Import mode is used only to read objects here; the file is closed again before the
            // caller reads another page.
            using (PdfDocument doc = PdfReader.Open(file, PdfDocumentOpenMode.Import))
            {
                PdfPage page = doc.Pages[index];
                // /Contents is either one stream or an array of streams; a null array picks the
                // single-dictionary branch, and otherwise the streams are read in array order.
                PdfArray parts = page.Elements.GetArray("/Contents");
                IEnumerable<PdfDictionary> streams = parts == null
                    ? new[] { page.Elements.GetDictionary("/Contents") }
                    : Enumerable.Range(0, parts.Elements.Count).Select(i => parts.Elements.GetDictionary(i));
                // UnfilteredValue gives the decoded stream bytes, so text operators can be matched
                // as plain ASCII, for example "(b.pdf page 1) Tj".
                return string.Concat(streams.Select(s => Encoding.ASCII.GetString(s.Stream.UnfilteredValue)));
            }
        }

        // "Title->page" for every outline item, children indented by two spaces; page 0 = no destination.
        private static List<string> Outline(string file)
        {
            List<string> result = new List<string>();
            using (PdfDocument doc = PdfReader.Open(file, PdfDocumentOpenMode.Import))
            {
                List<PdfPage> pages = doc.Pages.Cast<PdfPage>().ToList();
                // The lambda is declared as null first so that its body can call itself for nested
                // items.
                Action<PdfOutlineCollection, string> walk = null;
                walk = (items, indent) =>
                {
                    foreach (PdfOutline o in items)
                    {
                        // An item with an /A dictionary is shown by its /URI entry; any other item
                        // shows its destination page counted from 1, so a page that is not found
                        // gives IndexOf -1 + 1 = 0.
                        PdfDictionary action = o.Elements.GetDictionary("/A");
                        string target = action != null ? action.Elements.GetString("/URI") : (pages.IndexOf(o.DestinationPage) + 1).ToString();
                        result.Add(indent + o.Title + "->" + target);
                        // Children are visited right after their parent with two more spaces, so
                        // the list reads top-down like the outline tree.
                        walk(o.Outlines, indent + "  ");
                    }
                };
                walk(doc.Outlines, "");
            }
            return result;
        }

        // Name, description and content of each embedded file.
        private static List<string> Attachments(string file)
        {
            using (PdfDocument doc = PdfReader.Open(file, PdfDocumentOpenMode.Import))
            {
                // The chain from /Names through /EmbeddedFiles has no null checks, so this is only
                // called on outputs that are expected to carry attachments.
                PdfArray names = doc.Internals.Catalog.Elements.GetDictionary("/Names").Elements.GetDictionary("/EmbeddedFiles").Elements.GetArray("/Names");
                // The name-tree array alternates key and file specification, so Count / 2 is the
                // number of files and file i's specification sits at 2 * i + 1; with one
                // attachment, Count 2 gives i = 0 and index 1.
                return Enumerable.Range(0, names.Elements.Count / 2).Select(i =>
                {
                    PdfDictionary spec = names.Elements.GetDictionary(2 * i + 1);
                    byte[] data = spec.Elements.GetDictionary("/EF").Elements.GetDictionary("/F").Stream.UnfilteredValue;
                    // Name, description and data are joined with |, so an empty description shows
                    // as "note.txt||note".
                    return spec.Elements.GetString("/UF") + "|" + spec.Elements.GetString("/Desc") + "|" + Encoding.ASCII.GetString(data);
                }).ToList();
            }
        }

        [Fact]
        public void AddFiles_CombinesPdfsAndImagesInOrder_SkipsMissingFiles_KeepsAttachments()
        {
            // a.pdf has two pages with outline items and the attachment; b.pdf has one page and
            // neither.
            string a = MakePdf("a.pdf", 2, withOutline: true), b = MakePdf("b.pdf", 1);
            string png = MakeImage("c.png", ImageFormat.Png), gif = MakeImage("d.gif", ImageFormat.Gif);
            // A .tmp file next to b.pdf that the test expects to be gone after the run.
            File.WriteAllText(Path.ChangeExtension(b, ".tmp"), "left by the host");
            ConcatVO vo = new ConcatVO();
            int h = Handle(vo);

            Assert.Equal("1", vo.Open(h, F("out.pdf"))[0]);
            // Paths are separated by ';'. The missing file is skipped without failing the call, so
            // the output holds a1, a2, b1, the PNG and the GIF: five pages.
            Assert.Equal("1", vo.AddFiles(h, a + ";" + F("missing.pdf") + ";" + b + ";" + png + ";" + gif)[0]);
            Assert.Equal("1", vo.Close(h)[0]);
            Assert.Equal("1", vo.Destroy(h)[0]);

            // GetNumberOfPages puts the page count itself in the first element and an empty
            // message in the second.
            Assert.Equal(new[] { "5", "" }, new InfoVO().GetNumberOfPages(F("out.pdf")));
            Assert.Contains("(a.pdf page 2) Tj", PageText(F("out.pdf"), 1));
            Assert.Contains("(b.pdf page 1) Tj", PageText(F("out.pdf"), 2));
            // Index 4 is the GIF's page, which draws an image XObject with Do instead of text.
            Assert.Contains("/I0 Do", PageText(F("out.pdf"), 4));
            Assert.False(File.Exists(Path.ChangeExtension(b, ".tmp")));
            // Only a.pdf's attachment survives the merge, still without a description.
            Assert.Equal(new[] { "note.txt||note" }, Attachments(F("out.pdf")));
        }

        [Fact]
        public void Sections_NestSourceOutlinesAndActions_ShiftedByThePagesBefore()
        {
            string a = MakePdf("a.pdf", 2, withOutline: true);
            ConcatVO vo = new ConcatVO();
            int h = Handle(vo);
            vo.Open(h, F("out.pdf"));

            // A section becomes a top-level outline item whose children are the outline items of
            // the files and the bookmark actions added before EndSection.
            vo.BeginSection(h, "Part 1");
            vo.AddFiles(h, a);
            vo.AddBookmarkAction(h, "<Title Action='URI' URI='https://example.org/x'>Web</Title>");
            // A GoTo action's Page is expected as Second->2, the second page of the output.
            vo.AddBookmarkAction(h, "<Title Action='GoTo' Page='2'>Second</Title>");
            vo.EndSection(h);
            vo.BeginSection(h, "Part 2");
            // The second copy of a.pdf follows two pages, so Part 2 and its chapters point to
            // pages 3 and 4 instead of 1 and 2.
            vo.AddFiles(h, a);
            vo.EndSection(h);
            // An element other than Title adds nothing: the expected outline ends with Part 2's
            // chapters.
            vo.AddBookmarkAction(h, "<Other/>");
            Assert.Equal("1", vo.Close(h)[0]);

            Assert.Equal(new[] {
                "Part 1->1", "  Chapter 1->1", "  Chapter 2->2", "  Web->https://example.org/x", "  Second->2",
                "Part 2->3", "  Chapter 1->3", "  Chapter 2->4" }, Outline(F("out.pdf")));
        }

        [Fact]
        public void TextStamps_RunFromTheNextPageUntilRemoved_WithPageNumbersOfTheFinalDocument()
        {
            string a = MakePdf("a.pdf", 2), b = MakePdf("b.pdf", 1);
            ConcatVO vo = new ConcatVO();
            int h = Handle(vo);
            vo.Open(h, F("out.pdf"));

            // AddTextStamp returns the stamp's index, 0 for the first. Because it is added before
            // any file, a.pdf's pages carry it, and its placeholders are filled with numbers of
            // the final three-page document.
            Assert.Equal(new[] { "0", "" }, vo.AddTextStamp(h, "no", "Page %PDF.PAGENO% of %PDF.PAGES%", "Arial", 10, "BOLD", "RIGHT", "FF000000", 0, 10, 10, 60, 8, "BOTTOMRIGHT"));
            vo.AddFiles(h, a);
            // The second stamp gets index 1; added after a.pdf, it reaches only b.pdf's page.
            Assert.Equal(new[] { "1", "" }, vo.AddTextStampWithRotation(h, "draft", "DRAFT", "Arial", 40, "ITALIC", "CENTER", "80FF0000", 0, 20, 20, 100, 20, "TOPLEFT", "SEASCAPE"));
            // Removed before b.pdf is added, so page 3 shows no page number, while pages 1 and 2
            // still count 3 pages in total.
            vo.RemoveTextStamp(h, "no");
            vo.AddFiles(h, b);
            Assert.Equal("1", vo.Close(h)[0]);

            // Indices 0 and 2 are a.pdf's first page and b.pdf's only page.
            string page1 = PageText(F("out.pdf"), 0), page3 = PageText(F("out.pdf"), 2);
            Assert.Contains("(Page 1 of 3) Tj", page1);
            Assert.DoesNotContain("DRAFT", page1);
            Assert.Contains("(Page 2 of 3) Tj", PageText(F("out.pdf"), 1));
            Assert.DoesNotContain("Page 3 of 3", page3);
            Assert.Contains("(DRAFT) Tj", page3);
            // SEASCAPE turns the text a quarter counter-clockwise.
            Assert.Contains("0 1 -1 0 ", page3);
        }

        [Fact]
        public void FileAttachments_AreAddedOncePerPath_WithFileNameAsDefaultDescription()
        {
            string a = MakePdf("a.pdf", 1), txt = F("data.txt");
            File.WriteAllText(txt, "payload");
            ConcatVO vo = new ConcatVO();
            int h = Handle(vo);
            vo.Open(h, F("out.pdf"));

            // An empty description falls back to the file name, giving
            // "data.txt|data.txt|payload".
            Assert.Equal("1", vo.AddFileAttachment(h, txt, "")[0]);
            // The same path again still answers "1" but adds nothing, so "again" and "other.txt"
            // never appear.
            Assert.Equal("1", vo.AddFileAttachmentEx(h, txt, "again", "other.txt")[0]);
            // A missing file also answers "1" and adds no attachment.
            Assert.Equal("1", vo.AddFileAttachment(h, F("missing.txt"), "x")[0]);
            // Attachments are registered before any page is added and still end up in the output.
            vo.AddFiles(h, a);
            vo.Close(h);

            Assert.Equal(new[] { "data.txt|data.txt|payload" }, Attachments(F("out.pdf")));
        }

        [Fact]
        public void Print_WithoutPrinterNameDoesNothing_UnknownPrinterIsReported()
        {
            string a = MakePdf("a.pdf", 1);
            ConcatVO vo = new ConcatVO();
            int h = Handle(vo);

            // An empty printer name returns success with an empty message and prints nothing.
            Assert.Equal(new[] { "1", "" }, vo.Print(h, "", a, "1"));
            // A printer name that no installed printer is expected to have; the failure message in
            // element 1 names it.
            string[] result = vo.Print(h, "NoSuchPrinter46", a, "1");
            Assert.Equal("0", result[0]);
            Assert.Contains("NoSuchPrinter46", result[1]);
        }

        [Fact]
        public void InfoVO_PageSizeAndCount_ForPdfAndImages()
        {
            string a = MakePdf("a.pdf", 2), png = MakeImage("c.png", ImageFormat.Png);
            InfoVO info = new InfoVO();

            // The page number counts from 1. Width and height come back in whole millimetres, then
            // a 0 field and the format name. PDFsharp's A4 width of 595 points is 595 x 25.4 / 72
            // = 209.9 mm, reported as 209, so the value is cut rather than rounded.
            Assert.Equal(new[] { "1", "", "209", "297", "0", "A4" }, info.GetPageSize(a, 2));
            // A page past the end still answers "1", but with zero sizes and "Unknown".
            Assert.Equal(new[] { "1", "", "0", "0", "0", "Unknown" }, info.GetPageSize(a, 3));
            // A single image counts as one page.
            Assert.Equal(new[] { "1", "" }, info.GetNumberOfPages(png));
            // 144 x 72 pixels at 96 dpi.
            Assert.Equal(new[] { "1", "", "38", "19", "0", "Unknown" }, info.GetPageSize(png, 1));
            // The sides of A4 given as 297 by 210 yield the name A4Q instead of A4.
            Assert.Equal("A4Q", info.GetPaperformat(297, 210, 5.0));
        }

        [Fact]
        public void UnknownHandle_IsAnErrorOfEveryCall()
        {
            ConcatVO vo = new ConcatVO();
            int h = Handle(vo);
            // After Destroy the handle is unknown, so every later call on it must fail.
            vo.Destroy(h);

            Assert.Equal("0", vo.Destroy(h)[0]);
            Assert.Equal("0", vo.Open(h, F("out.pdf"))[0]);
            Assert.Equal("0", vo.AddFiles(h, F("x.pdf"))[0]);
            // AddTextStamp answers "-1" instead of "0", because "0" is a valid stamp index.
            Assert.Equal("-1", vo.AddTextStamp(h, "x", "x", "Arial", 10, "", "", "FF000000", 0, 0, 0, 10, 10, "TOPLEFT")[0]);
            // Close reports the failure with the exception type name in its message element.
            Assert.Contains("KeyNotFoundException", vo.Close(h)[1]);
        }

        [Fact]
        public void BadInput_CorruptPdfFailsTheCall_ProtectedPdfIsSkipped_UnknownTypesAreErrors()
        {
            // locked.pdf needs the password "secret" to open, and its three pages must not reach
            // the output.
            string a = MakePdf("a.pdf", 1), locked = MakePdf("locked.pdf", 3, password: "secret");
            File.WriteAllText(F("broken.pdf"), "not a pdf");
            File.WriteAllText(F("text.txt"), "not an image");
            ConcatVO vo = new ConcatVO();
            int h = Handle(vo);
            vo.Open(h, F("out.pdf"));

            // The protected PDF and the text file that is no image are skipped without failing the
            // call, so only a.pdf's single page is added.
            Assert.Equal("1", vo.AddFiles(h, locked + ";" + F("text.txt") + ";" + a)[0]);
            // A file that does not parse as a PDF fails the whole call with "0", yet the page
            // added before stays, and Close still succeeds.
            Assert.Equal("0", vo.AddFiles(h, F("broken.pdf"))[0]);
            Assert.Equal("1", vo.Close(h)[0]);

            Assert.Equal("1", new InfoVO().GetNumberOfPages(F("out.pdf"))[0]);
            // Missing files and files that are neither PDF nor image give "-1" from
            // GetNumberOfPages, while GetPageSize on a broken PDF gives "0".
            Assert.Equal("-1", new InfoVO().GetNumberOfPages(F("missing.pdf"))[0]);
            Assert.Equal("-1", new InfoVO().GetNumberOfPages(F("text.txt"))[0]);
            Assert.Equal("0", new InfoVO().GetPageSize(F("broken.pdf"), 1)[0]);
        }
    }
}
