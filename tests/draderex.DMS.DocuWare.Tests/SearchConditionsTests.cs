/*
 * Unit tests of SearchConditions built from a plain dictionary: how GetUnescapedStringValue strips
 * quoting from a value, and how ContainsNoneEmptyValue treats empty, set and absent keys.
 */
using System;
using System.Collections.Generic;
using draderex.DMS.DocuWare;
using Xunit;

namespace draderex.DMS.DocuWare.Tests
{
    /// <summary>The rules by which the pseudo-field values of a search (draderexOrderBy, cabinet, dialog...) are read.</summary>
    public class SearchConditionsTests
    {
        /// <summary>
        /// Surrounding spaces, parentheses, double quotes and a leading NOT are removed, backslash
        /// escapes resolve to the escaped character, and an unclosed quote is dropped.
        /// </summary>
        [Theory]
        [InlineData("Invoice", "Invoice")]
        [InlineData("  (Invoice)  ", "Invoice")]
        [InlineData("\"Correspondence 2\"", "Correspondence 2")]
        [InlineData("(NOT \"a \\\"b\\\" c\")", "a \"b\" c")]
        [InlineData("plain\\?text", "plain?text")]
        [InlineData("\"open", "open")]
        public void UnescapedValuesDropQuotesParenthesesNotAndEscapes(string value, string expected)
        {
            // Each case puts the value under draderexDialogName; a key that is not in the
            // dictionary gives null.
            var conditions = new SearchConditions(new Dictionary<string, object> { { "draderexDialogName", value } });
            Assert.Equal(expected, conditions.GetUnescapedStringValue("draderexDialogName"));
            Assert.Null(conditions.GetUnescapedStringValue("draderexOrderBy"));
        }

        [Fact]
        public void OnlyNonEmptyValuesCount()
        {
            var conditions = new SearchConditions(new Dictionary<string, object> { { "A", "" }, { "B", "x" } });
            Assert.False(conditions.ContainsNoneEmptyValue("A"));
            Assert.True(conditions.ContainsNoneEmptyValue("B"));
            Assert.False(conditions.ContainsNoneEmptyValue("C"));
            // An empty key throws ArgumentNullException instead of returning false.
            Assert.Throws<ArgumentNullException>(() => conditions.ContainsNoneEmptyValue(""));
        }
    }
}
