using System.Collections.Generic;

using DFON = DocumentFormat.OpenXml.Wordprocessing;

namespace DalreRel.Tools.Word.Generator
{
    /// <summary>Defines a token found in a paragraph</summary>
    class Token
    {
        /// <summary>Defines how a token was replaced</summary>
        public enum EReplaced
        {
            NoData,
            NoRowData,
            ReplacedData,
            ReplacedRowData
        }

        /// <summary>Gets or sets the paragraph holding the token</summary>
        public DFON.Paragraph Paragraph { get; set; }

        /// <summary>Gets or sets the text node holding the opening "#"</summary>
        public DFON.Text StartNode { get; set; }

        /// <summary>Gets or sets the text node holding the closing "#"</summary>
        public DFON.Text EndNode { get; set; }

        /// <summary>Gets or sets the index of the opening "#" in StartNode, -1 while no start was found</summary>
        public int StartIndex { get; set; }

        /// <summary>Gets or sets the index after the closing "#" in EndNode</summary>
        public int EndIndex { get; set; }

        /// <summary>Gets or sets the token id, lower-cased with both "#"</summary>
        public string Id { get; set; }

        /// <summary>Gets the token parameters</summary>
        public List<TokenParameter> Parameters { get; private set; }

        /// <summary>Gets or sets how the token was replaced</summary>
        public EReplaced Replaced { get; set; }

        /// <summary>Initializes a new instance of the Token class.</summary>
        public Token()
        {
            StartIndex = -1;
            EndIndex = -1;
            Id = "";
            Parameters = new List<TokenParameter>();
            Replaced = EReplaced.NoData;
        }

        /// <summary>Gets if the token starts and ends in the same text node</summary>
        public bool IsSameStartAndEndNode()
        {
            return ReferenceEquals(StartNode, EndNode);
        }
    }
}
