/*
 * Parses an XML string once and exposes three views of it: the document itself, a map from leaf
 * element names to their text under the first "rule" element, and the list of documentTypeName
 * leaf values under that same element. Malformed input gives a null Document, and then the map and
 * the list come back empty rather than null. The constructor's order matters, because the
 * type-name lookup reads the Document property, which must already be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace draderex.RemoteClient.Helpers
{
    public class DraderexDataParser
    {
        public DraderexDataParser(string xml)
        {
            Document = _GetDocument(xml);
            Attributes = _GetDraderexAttributes(Document);
            DocumentTypeNames = _GetDraderexKnownDocumentTypes(Attributes);
        }

        private System.Xml.Linq.XDocument _GetDocument(string xml)
        {
            System.Xml.Linq.XDocument doc = null;
            try
            {
                doc = System.Xml.Linq.XDocument.Parse(xml);
            }
            catch(Exception)
            {
            }
            // Parse errors are swallowed above, so callers only ever see a null Document and never
            // the exception.
            if (doc == null || doc.Elements().Count() <= 0)
                return null;
            return doc;
        }

        private Dictionary<string, string> _GetDraderexAttributes(System.Xml.Linq.XDocument dataDraderex)
        {
            Dictionary<string, string> draderexAttributes = new Dictionary<string, string>();

            if (dataDraderex != null)
            {
                var firstElement = dataDraderex.Descendants("rule").FirstOrDefault();
                if (firstElement != null)
                {
                    // Only leaves count, at any depth: for <rule><a>1</a><b><c>2</c></b></rule>
                    // the map gets a=1 and c=2, while b is skipped because it has a child element.
                    var dataElements = firstElement.Descendants().Where(x=>!x.HasElements);

                    foreach (var data in dataElements)
                    {
                        // When two leaves share a local name, only the first one is kept.
                        if (!draderexAttributes.ContainsKey(data.Name.LocalName))
                            draderexAttributes.Add(data.Name.LocalName, data.Value);
                    }
                }
            }
            return draderexAttributes;
        }

        private const string DOCUMENT_TYPE_NAME = "documentTypeName";

        private IList<string> _GetDraderexKnownDocumentTypes(Dictionary<string, string> attributes)
        {
            var draderexDocTypeNames = new List<string>();

            // The names are read from the leaves of the first "rule" element, so every
            // document type name is collected.
            var rule = Document == null ? null : Document.Descendants("rule").FirstOrDefault();
            if (rule != null)
            {
                // Unlike the attribute map, duplicates are kept here, so two documentTypeName
                // leaves give two list items in document order.
                foreach (var leaf in rule.Descendants().Where(x => !x.HasElements && x.Name.LocalName == DOCUMENT_TYPE_NAME))
                {
                    draderexDocTypeNames.Add(string.IsNullOrEmpty(leaf.Value) ? string.Empty : leaf.Value);
                }
            }

            return draderexDocTypeNames;
        }

        public System.Xml.Linq.XDocument Document
        {
            get;
            private set;
        }

        public Dictionary<string, string> Attributes
        {
            get;
            private set;
        }

        public IList<string> DocumentTypeNames
        {
            get;
            private set;
        }
    }
}
