#region Using directives

using System.Linq;
using System.Xml.Linq;
using draderex.Menu.Core.Interfaces;

#endregion

namespace DalreRel.Tools.ProFile.Connector
{
    /// <summary>
    /// Resolves the version a link state stands for.
    /// </summary>
    internal static class DmsBatchClientExtensions
    {
        /// <summary>
        /// Final: the linked version itself. Current: the latest version. Archived: the newest released version, or the
        /// linked one when no version is released.
        /// </summary>
        public static string GetDocumentId(this Procad.Profile.ClientServices.DmsBatchClient client, string documentId, PreviewLinkState linkState)
        {
            switch (linkState)
            {
                case PreviewLinkState.Current:
                    return client.GetDocumentLatestVersion(documentId);
                case PreviewLinkState.Archived:
                    foreach (var version in client.GetDocumentAllVersions(documentId).Reverse())
                    {
                        var status = XElement.Parse(client.GetDocumentMetaData(version, false)).Elements()
                            .Where(f => (string)f.Elements().FirstOrDefault(e => e.Name.LocalName == "ID") == "Status")
                            .Select(f => (string)f.Elements().FirstOrDefault(e => e.Name.LocalName == "Value")).FirstOrDefault();
                        if (status == "Released")
                        {
                            return version;
                        }
                    }
                    return documentId;
                default:
                    return documentId;
            }
        }
    }
}
