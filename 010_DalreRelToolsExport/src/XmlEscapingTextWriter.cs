/*
 * Extends XmlTextWriter so that each listed character in text content is written as a numeric
 * character entity. All other text is passed to the base writer one character or surrogate pair at
 * a time.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace DalreRel.Tools.Export
{
    public class XmlEscapingTextWriter : XmlTextWriter
    {
        /// <summary>
        /// Copied from the constructor array; Contains scans it for each character.
        /// </summary>
        private List<char> _escapeChars;

        public XmlEscapingTextWriter(TextWriter w, char[] escapeChars)
            : base(w)
        {
            _escapeChars = new List<char>(escapeChars);
        }

        public XmlEscapingTextWriter(Stream w, Encoding encoding, char[] escapeChars)
            : base(w, encoding)
        {
            _escapeChars = new List<char>(escapeChars);
        }

        public XmlEscapingTextWriter(string filename, Encoding encoding, char[] escapeChars)
            : base(filename, encoding)
        {
            _escapeChars = new List<char>(escapeChars);
        }

        /// <summary>
        /// A listed tab becomes "&amp;#x9;". A high and low surrogate are passed together as one
        /// two-character string, and i skips the second.
        /// </summary>
        public override void WriteString(string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (_escapeChars.Contains(c))
                    WriteCharEntity(c);
                else if (char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
                    base.WriteString(text.Substring(i++, 2));
                else
                    base.WriteString(c.ToString());
            }
        }
    }
}
