// Stand-in for SX.NET, the .NET binding of the native PDF-XPansion SDK, which cannot be had here.
// It holds only the members DalreRel.Tools.PDF calls and does the work on PDFsharp 6.2.4.
// No licence key is known to it: Authorize leaves the SDK in evaluation mode, which marks every
// page it writes as an evaluation copy.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace SX.NET
{
    public class Exception : System.Exception
    {
        public Exception(string message, System.Exception inner = null) : base(message, inner) { }
    }

    [Flags]
    public enum pdf_doc_flag : uint
    {
        SX_PDF_AF_ALIGN = 0x01,
        SX_PDF_AF_AUTO_BUILD_RESOURCES = 0x04,
        SX_PDF_AF_AUTO_TRANSFER_ACTIONS = 0x08,
        SX_PDF_AF_AUTO_CONVERT_INLINES = 0x10,
        SX_PDF_AF_AUTO_BUILD_STRUCTURE_TAGS = 0x20,
        SX_PDF_AF_AUTO_BUILD_ANNOTS = 0x40
    }

    // 0 (the default) prints every page.
    public enum print_page_set
    {
        SX_PRINT_PAGESET_PAGERANGE = 1
    }

    public struct sx_matrix
    {
        public double a, b, c, d, dx, dy;
    }

    public struct sx_color_i_rgba
    {
        public byte r, g, b, a;

        public sx_color_i_rgba(byte r, byte g, byte b, byte a)
        {
            this.r = r; this.g = g; this.b = b; this.a = a;
        }
    }

    public interface ISequentialStream { }

    public interface IApplication
    {
        void Authorize(string key, string user);
        IAppFactory Factory { get; }
    }

    public interface IAppFactory
    {
        PDF.IDocument CreatePDFDocument();
        IImageDocument CreateImageDocument();
        Graphics.IBitmapData CreateBitmapFromStream(ISequentialStream stream);
        ISequentialStream CreateReadStream(string fileName);
        ISequentialStream CreateSequentialStream();
        XHTML.ITextBox CreateTextBox();
        Graphics.IMatrix Matrix();
    }

    public interface IImageDocument : IDisposable
    {
        void SetImage(Graphics.IBitmapData image, uint dpi);
    }

    public interface IPrintProvider
    {
        print_page_set PageSet { get; set; }
        string PageRange { get; set; }
        void StartPrint();
    }

    public static class PDFXpansionSDK
    {
        /// The path names the native library; the stand-in has none to load.
        public static IApplication EntryPointEx(string libraryPath)
        {
            // PDFsharp finds no fonts on Linux by itself; fonts are taken from the system's font folders.
            if (GlobalFontSettings.FontResolver == null && GlobalFontSettings.FallbackFontResolver == null)
                GlobalFontSettings.FallbackFontResolver = new FontFolderResolver();
            return new Application();
        }
    }

    class Application : IApplication, IAppFactory
    {
        public IAppFactory Factory { get { return this; } }

        /// No key is valid for the stand-in: the application stays in evaluation mode.
        public void Authorize(string key, string user) { }

        public PDF.IDocument CreatePDFDocument() { return new PDF.Document(); }
        public IImageDocument CreateImageDocument() { return new ImageDocument(); }
        public ISequentialStream CreateReadStream(string fileName) { return new MemStream { Data = File.ReadAllBytes(fileName) }; }
        public ISequentialStream CreateSequentialStream() { return new MemStream(); }
        public XHTML.ITextBox CreateTextBox() { return new XHTML.TextBox(); }
        public Graphics.IMatrix Matrix() { return new Graphics.Matrix(); }

        public Graphics.IBitmapData CreateBitmapFromStream(ISequentialStream stream)
        {
            byte[] data = ((MemStream)stream).Data;
            try
            {
                return new Graphics.BitmapData(XImage.FromStream(new MemoryStream(data)));
            }
            catch (System.Exception)
            {
                // GIF, TIFF and other formats PDFsharp cannot read go through System.Drawing to PNG.
                try
                {
                    MemoryStream png = new MemoryStream();
                    using (Bitmap bmp = new Bitmap(new MemoryStream(data)))
                        bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                    png.Position = 0;
                    return new Graphics.BitmapData(XImage.FromStream(png));
                }
                catch (System.Exception ex)
                {
                    throw new Exception("Unsupported image format", ex);
                }
            }
        }
    }

    class MemStream : ISequentialStream
    {
        internal byte[] Data = new byte[0];
    }

    class ImageDocument : IImageDocument
    {
        internal PdfDocument Pdf;

        public void SetImage(Graphics.IBitmapData image, uint dpi)
        {
            XImage img = ((Graphics.BitmapData)image).Image;
            PdfDocument doc = new PdfDocument();
            PdfPage page = doc.AddPage();
            page.Width = XUnit.FromPoint(img.PixelWidth * 72.0 / dpi);
            page.Height = XUnit.FromPoint(img.PixelHeight * 72.0 / dpi);
            using (XGraphics gfx = XGraphics.FromPdfPage(page))
                gfx.DrawImage(img, 0, 0, page.Width.Point, page.Height.Point);
            // Pages can only be combined from a document read for import.
            MemoryStream ms = new MemoryStream();
            doc.Save(ms, false);
            Pdf = PdfReader.Open(ms, PdfDocumentOpenMode.Import);
        }

        public void Dispose() { if (Pdf != null) Pdf.Dispose(); }
    }

    class PrintProvider : IPrintProvider
    {
        internal string File, Title, Printer;
        public print_page_set PageSet { get; set; }
        public string PageRange { get; set; }

        /// Hands the file to the system's print command (CUPS lp), as a PDF viewer does on Linux.
        public void StartPrint()
        {
            string args = "-d " + Quote(Printer) + " -t " + Quote(Title);
            if (PageSet == print_page_set.SX_PRINT_PAGESET_PAGERANGE)
                args += " -P " + Quote(PageRange);
            string error;
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo("lp", args + " " + Quote(File))
                {
                    UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true
                };
                using (Process p = Process.Start(psi))
                {
                    error = p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    if (p.ExitCode == 0)
                        return;
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                error = ex.Message;
            }
            throw new Exception("Printer '" + Printer + "' is not available: " + error.Trim());
        }

        static string Quote(string s) { return "\"" + s.Replace("\"", "\\\"") + "\""; }
    }

    /// Finds TrueType files in the system's font folders by family name; Arial, Times and Courier fall
    /// back to their metric-compatible Liberation faces or to DejaVu.
    class FontFolderResolver : IFontResolver
    {
        static List<string> files;

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            if (files == null)
            {
                files = new List<string>();
                foreach (string dir in new[] { "/usr/share/fonts", "/usr/local/share/fonts", Environment.GetFolderPath(Environment.SpecialFolder.Fonts) })
                    if (dir != "" && Directory.Exists(dir))
                        files.AddRange(Directory.GetFiles(dir, "*.ttf", SearchOption.AllDirectories));
            }
            string family = familyName.Replace(" ", "").ToLowerInvariant();
            string fallback = family.StartsWith("times") ? "liberationserif dejavuserif" : family.StartsWith("courier") ? "liberationmono dejavusansmono" : "liberationsans dejavusans";
            string[] styles = bold && italic ? new[] { "bolditalic", "boldoblique" } : bold ? new[] { "bold" } : italic ? new[] { "italic", "oblique" } : new[] { "", "regular", "book" };
            foreach (string name in (family + " " + fallback).Split(' '))
            {
                string regular = null;
                foreach (string file in files)
                {
                    string face = Path.GetFileNameWithoutExtension(file).Replace("-", "").Replace(" ", "").ToLowerInvariant();
                    foreach (string style in styles)
                        if (face == name + style)
                            return new FontResolverInfo(file);
                    if (face == name || face == name + "regular")
                        regular = file;
                }
                if (regular != null)
                    return new FontResolverInfo(regular, bold, italic);
            }
            return files.Count > 0 ? new FontResolverInfo(files[0], bold, italic) : null;
        }

        public byte[] GetFont(string faceName) { return File.ReadAllBytes(faceName); }
    }
}

namespace SX.NET.Graphics
{
    public interface IBitmapData : IDisposable
    {
        double DPI { get; }
        uint Width { get; }
        uint Height { get; }
    }

    public interface IMatrix
    {
        void Identity(ref sx_matrix m);
        void Rotate(ref sx_matrix m, double angle, bool degrees);
    }

    class BitmapData : IBitmapData
    {
        internal XImage Image;
        internal BitmapData(XImage image) { Image = image; }
        public double DPI { get { return Image.HorizontalResolution; } }
        public uint Width { get { return (uint)Image.PixelWidth; } }
        public uint Height { get { return (uint)Image.PixelHeight; } }
        public void Dispose() { Image.Dispose(); }
    }

    class Matrix : IMatrix
    {
        public void Identity(ref sx_matrix m)
        {
            m = new sx_matrix { a = 1, d = 1 };
        }

        /// Turns the matrix counter-clockwise by the angle (PDF user space, y upwards).
        public void Rotate(ref sx_matrix m, double angle, bool degrees)
        {
            double r = degrees ? angle * Math.PI / 180 : angle;
            double cos = Math.Round(Math.Cos(r), 12), sin = Math.Round(Math.Sin(r), 12);
            m = new sx_matrix
            {
                a = m.a * cos - m.b * sin, b = m.a * sin + m.b * cos,
                c = m.c * cos - m.d * sin, d = m.c * sin + m.d * cos,
                dx = m.dx * cos - m.dy * sin, dy = m.dx * sin + m.dy * cos
            };
        }
    }
}
