// Stand-in for SX.NET.XHTML, the rich-text boxes of the PDF-XPansion SDK's .NET binding, which cannot
// be had here. It holds only the members DalreRel.Tools.PDF calls; text is drawn with PDFsharp 6.2.4.
using System;
using System.Linq;
using PdfSharp.Drawing;

namespace SX.NET.XHTML
{
    public enum text_alignment
    {
        SX_XHTML_TA_LEFT,
        SX_XHTML_TA_CENTER,
        SX_XHTML_TA_RIGHT
    }

    public interface ITextBox
    {
        IRichText Content { get; }
    }

    public interface IRichText
    {
        IRichTextStyle GetDefaultStyle();
        void InsertChars(int position, string text, IRichTextStyle style);
    }

    public interface IRichTextStyle
    {
        sx_color_i_rgba Color { get; set; }
        string FontFamily { get; set; }
        bool Italic { get; set; }
        int Weight { get; set; }
        bool Strikeout { get; set; }
        bool Underline { get; set; }
        float FontSize { get; set; }
        text_alignment Alignment { get; set; }
    }

    class RichTextStyle : IRichTextStyle
    {
        public sx_color_i_rgba Color { get; set; } = new sx_color_i_rgba(0, 0, 0, 255);
        public string FontFamily { get; set; } = "Arial";
        public bool Italic { get; set; }
        public int Weight { get; set; } = 400;
        public bool Strikeout { get; set; }
        public bool Underline { get; set; }
        public float FontSize { get; set; } = 12;
        public text_alignment Alignment { get; set; }
    }

    /// One text with one style: the only form the callers build.
    class TextBox : ITextBox, IRichText
    {
        string text = "";
        RichTextStyle style = new RichTextStyle();

        public IRichText Content { get { return this; } }
        public IRichTextStyle GetDefaultStyle() { return style; }

        public void InsertChars(int position, string text, IRichTextStyle style)
        {
            this.text = this.text.Insert(position, text);
            this.style = (RichTextStyle)style;
        }

        /// Draws the lines from the top of a w x h box; with fit, a text larger than the box is scaled down.
        internal void Draw(XGraphics gfx, double w, double h, bool fit)
        {
            XFontStyleEx fs = (style.Weight >= 600 ? XFontStyleEx.Bold : 0) | (style.Italic ? XFontStyleEx.Italic : 0)
                | (style.Underline ? XFontStyleEx.Underline : 0) | (style.Strikeout ? XFontStyleEx.Strikeout : 0);
            XFont font = new XFont(style.FontFamily, style.FontSize, fs);
            string[] lines = text.Replace("\r", "").Split('\n');
            double widest = lines.Max(l => gfx.MeasureString(l, font).Width);
            double scale = Math.Min(widest > 0 ? w / widest : 1, h / (font.GetHeight() * lines.Length));
            if (fit && scale < 1)
                font = new XFont(style.FontFamily, style.FontSize * scale, fs);
            XBrush brush = new XSolidBrush(XColor.FromArgb(style.Color.a, style.Color.r, style.Color.g, style.Color.b));
            XStringFormat format = style.Alignment == text_alignment.SX_XHTML_TA_CENTER ? XStringFormats.TopCenter
                : style.Alignment == text_alignment.SX_XHTML_TA_RIGHT ? XStringFormats.TopRight : XStringFormats.TopLeft;
            for (int i = 0; i < lines.Length; i++)
                gfx.DrawString(lines[i], font, brush, new XRect(0, i * font.GetHeight(), w, font.GetHeight()), format);
        }
    }
}
