using syneNor.CmdLineParser.Internal;
using syneNor.CmdLineParser.Properties;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace syneNor.CmdLineParser {
    /// <summary>
    /// Specifies the parser mode.
    /// </summary>
    public enum ParserMode {
        /// <summary>
        /// Strict parsing. last parameter may occur multiple times for more than one command or command may not have 
        /// the required options depending on the marking in the syntax definition file.
        /// </summary>
        Strict,

        /// <summary>
        /// Lax parsing. You have more freedom regarding parameter positions on the command line.
        /// </summary>
        Lax
    }

}


namespace syneNor.CmdLineParser.Internal {
    #region Interfaces

    /// <summary>
    /// FindOption casts every implementor that is not exactly OptionType to OptionChoiceType, so
    /// any other implementation throws InvalidCastException there.
    /// </summary>
    public interface IOptionType {
        string RenderHelp(bool detailsOn);
        /// <summary>
        /// The defaults differ by type: a choice is mandatory unless the XML says otherwise, and a
        /// single option is optional unless it says otherwise.
        /// </summary>
        bool Mandatory { get; }
    }
    #endregion Interfaces


}
