using System;
using System.Collections.Generic;
using System.Linq;

namespace draderex.RemoteClient.Helpers
{
    public class DraderexDataParser
    {
        public DraderexDataParser(string xml)
        {
            // Document is null when the XML is invalid or empty; the steps after this one then
            // produce empty results.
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
            if (doc == null || doc.Elements().Count() <= 0)
                return null;
            return doc;
        }

        private Dictionary<string, string> _GetDraderexAttributes(System.Xml.Linq.XDocument dataDraderex)
        {
            Dictionary<string, string> draderexAttributes = new Dictionary<string, string>();

            if (dataDraderex != null)
            {
                // Only the first "rule" element is read, and the name is matched without a
                // namespace.
                var firstElement = dataDraderex.Descendants("rule").FirstOrDefault();
                if (firstElement != null)
                {
                    // Only leaf elements become attributes. For example,
                    // <rule><a><documentTypeName>X</documentTypeName></a></rule> gives
                    // {documentTypeName: X}.
                    var dataElements = firstElement.Descendants().Where(x=>!x.HasElements);

                    foreach (var data in dataElements)
                    {
                        // Dictionary.Add throws when two leaves share a local name, so that name
                        // may appear only once.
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

            foreach (var item in attributes)
            {
                if (item.Key == DOCUMENT_TYPE_NAME)
                {
                    // The keys are unique, so this list holds at most one name.
                    draderexDocTypeNames.Add(string.IsNullOrEmpty(item.Value.ToString()) ? string.Empty : item.Value.ToString());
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
