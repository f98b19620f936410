/*
 * Holds the settings of one text stamp and converts the string arguments received over COM into
 * enums and a Color. Any value that does not parse gets a default. The page range starts at 0 to
 * 0.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace DalreRel.Tools.PDF
{
    class TextStamp
    {
        /// <summary>
        /// A flag set parsed from names joined with '|': "BOLD|ITALIC" becomes "BOLD,ITALIC", which
        /// Enum.Parse reads as 3.
        /// </summary>
        [Flags]
        public enum Style
        {
            NORMAL = 0,
            BOLD = 1 << 0,
            ITALIC = 1 << 1,
            UNDERLINE = 1 << 2,
            STRIKETHRU = 1 << 3
        }

        [Flags]
        public enum Align
        {
            /// <summary>
            /// Stands for an alignment string that did not parse. It is the fallback set in the
            /// constructor.
            /// </summary>
            UNDEFINED = -1,
            LEFT = 0,
            CENTER = 1 << 0,
            RIGHT = 1 << 1
        }

        public enum Origin 
        {
            TOPLEFT = 0,
            TOPRIGHT,
            BOTTOMRIGHT,
            BOTTOMLEFT
        }

        /// <summary>
        /// The values are angles in degrees. Enum.Parse also takes numeric strings, so "90" gives
        /// SEASCAPE, and an undefined number such as "45" is kept as is.
        /// </summary>
        public enum Rotation
        {
            PORTRAIT = 0, //Верх 0 град
            SEASCAPE = 90,//Лведево 90
            INVERTEDPORTRAIT = 180, // вниз      180
            LANDSCAPE = 270 // право 270
        }

        public string strId;
        public string strText;
        public string strFont;
        public float nSize;
        public Style style;
        public Align align;
        public Color color;
        public Rotation rotation;
        public float nLeading;
        public float nX;
        public float nY;
        public float nWidth;
        public float nHeight;
        public Origin originText;
        public int nStartPage;
        public int nEndPage;

        public TextStamp(string in_strId, string in_strText, string in_strFont, float in_nSize, string in_strStyle, string in_strAlign, string in_strColor, float in_nLeading, float in_nX, float in_nY, float in_nWidth, float in_nHeight, string in_strOrigin, string in_strRotation)
        {
            strId = in_strId;
            strText = in_strText;
            strFont = in_strFont;
            nSize = in_nSize;
            try
            {
                // A null style string throws at Replace with NullReferenceException, which this
                // catch does not handle. Unknown names fall back to NORMAL.
                style = (Style)Enum.Parse(typeof(Style), in_strStyle.Replace("|", ","), true);
            }
            catch (ArgumentException)
            {
                style = Style.NORMAL;
            }
            try
            {
                align = (Align)Enum.Parse(typeof(Align), in_strAlign.Replace("|", ","), true);
            }
            catch (ArgumentException)
            {
                align = Align.UNDEFINED;
            }
            try
            {
                // The string is first read as a hex ARGB value, where the top byte is alpha:
                // "FFFF0000" gives opaque red. Text that is not hex, such as "Red", goes to the
                // name lookup below.
                color = Color.FromArgb(Int32.Parse(in_strColor, NumberStyles.AllowHexSpecifier));
            }
            catch (FormatException)
            {
                try
                {
                    color = Color.FromName(in_strColor);
                    // Unknown names, which FromName returns as an unknown color, become black.
                    if (!color.IsKnownColor)
                    {
                        color = Color.Black;
                    }
                }
                catch (Exception)
                {
                    color = Color.Black;
                }
            }
            nLeading = in_nLeading;
            nX = in_nX;
            nY = in_nY;
            nWidth = in_nWidth;
            nHeight = in_nHeight;
            try
            {
                // Parsing ignores case, and a string that does not parse falls back to TOPLEFT.
                originText = (Origin)Enum.Parse(typeof(Origin), in_strOrigin, true);
            }
            catch (ArgumentException)
            {
                originText = Origin.TOPLEFT;
            }
            try
            {
                rotation = (Rotation)Enum.Parse(typeof(Rotation), in_strRotation, true);
            }
            catch (ArgumentException)
            {
                rotation = Rotation.PORTRAIT;
            }
            nStartPage = 0;
            nEndPage = 0;
        }
    }
}
