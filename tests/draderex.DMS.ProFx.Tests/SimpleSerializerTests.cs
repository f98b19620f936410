/*
 * Checks the text format of SimpleSerializer: each value is a type letter, a length or entry count
 * and the data, and each one ends with ":". Strings are "s:len:data:", arrays "a:count:items:" and
 * objects "o:count:key value pairs:". The malformed cases show the exception message for each kind
 * of break, with the index where parsing of the failing value began.
 */
using System;
using System.Collections.Generic;
using draderex.DMS.ProFx;
using Xunit;

namespace draderex.DMS.ProFx.Tests
{
    public class SimpleSerializerTests
    {
        [Fact]
        public void NestedValuesRoundTrip()
        {
            // Colons inside keys and values survive because strings are read by length; the null
            // in the inner dictionary is written as "s:0::".
            var value = new Dictionary<string, object> { { "k:1", "a:b" }, { "list", new object[] { "x", new Dictionary<string, string> { { "n", null } } } } };
            string text = SimpleSerializer.Serialize(value);
            Assert.Equal("o:2:s:3:k:1:s:3:a:b:s:4:list:a:2:s:1:x:o:1:s:1:n:s:0:::::", text);

            var back = (Dictionary<string, object>)SimpleSerializer.Deserialize(text);
            Assert.Equal("a:b", back["k:1"]);
            // Arrays come back as List<object>, objects as Dictionary<string, object>.
            var list = (List<object>)back["list"];
            Assert.Equal("x", list[0]);
            // The null comes back as an empty string.
            Assert.Equal("", ((Dictionary<string, object>)list[1])["n"]);
            // Numbers are written as strings: 7 becomes a one-character string.
            Assert.Equal("s:1:7:", SimpleSerializer.Serialize(7));
        }

        [Theory]
        [InlineData("s", "Length seperator not found at index 0.")]
        [InlineData("s:3abc", "Data seperator not found at index 0.")]
        [InlineData("x:1:a:", "Unsupported type 'x' at index 0.")]
        [InlineData("s:q:abc:", "Unsupported length 'q' at index 2.")]
        [InlineData("s:2:abc:", "Index 6 does not contain end tag")]
        [InlineData("a:2:s:1:a::", "Data seperator not found at index 10.")]
        public void MalformedTextIsRejected(string text, string message)
        {
            Assert.Equal(message, Assert.Throws<ArgumentException>(() => SimpleSerializer.Deserialize(text)).Message);
        }
    }
}
