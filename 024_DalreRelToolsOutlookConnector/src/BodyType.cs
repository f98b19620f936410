using Microsoft.Office.Interop.Outlook;
using DalreRel.Tools.Outlook.Connector.MAPI;

namespace DalreRel.Tools.Outlook.Connector {
    /// <summary>
    /// Describes the type of the message body.
    /// </summary>
    public enum BodyType {
        /// <summary>The body being returned is of unknown type.</summary>
        Unknown = 0,

        /// <summary>The message body is Plain Text.</summary>
        PlainText = 4,

        /// <summary>The message body is Html format.</summary>
        Html = 2,

        /// <summary>The message body is RTF format.</summary>
        Rtf = 1,
    }
}
