using System;

namespace DalreRel.Tools.Word.Generator
{
    /// <summary>Defines a Token parameter</summary>
    abstract class TokenParameter
    {
        /// <summary>Gets or sets the name</summary>
        public String Name { get; set; }

        /// <summary>Initializes a new instance of the TokenParameter class.</summary>
        public TokenParameter()
        {
            // Empty rather than null, so a fresh parameter can be compared or printed before a
            // name is set.
            Name = "";
        }
    }

    /// <summary>Defines a boolean token parameter</summary>
    class SuppressGapParameter : TokenParameter
    {
        /// <summary>Gets or sets the value</summary>
        public bool Value { get; set; }

        /// <summary>Initializes a new instance of the SuppressGapParameter class.</summary>
        public SuppressGapParameter()
        {
            // Defaults to false, so a gap is kept unless the parameter turns suppression on.
            Value = false;
        }
    }
}
