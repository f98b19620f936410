/*
 * Carries an XML document through serialization as its OuterXml text, and rebuilds the XmlDocument
 * from that text when it is converted back.
 */
using System;
using System.IO;
using System.Xml;

namespace draderex.Menu.Core.Foundation
{
  [Serializable]
  public class XmlDocumentSerializerWrapper
  {
    [NonSerialized]
    private XmlDocument _xmlDocument = null;
    public string XmlData;

    public XmlDocumentSerializerWrapper()
    {
      ;
    }

    public XmlDocumentSerializerWrapper(Stream stream)
    {
      this._xmlDocument = new XmlDocument();
      this._xmlDocument.Load(stream);
      this.XmlData = this._xmlDocument.OuterXml;
    }

    /// <summary>
    /// Parses XmlData on the first conversion and caches the result; returns null when no document
    /// was loaded and XmlData is null or empty.
    /// </summary>
    public static implicit operator XmlDocument(XmlDocumentSerializerWrapper wrapper)
    {
      if (wrapper._xmlDocument == null && !string.IsNullOrEmpty(wrapper.XmlData))
      {
        wrapper._xmlDocument = new XmlDocument();
        wrapper._xmlDocument.LoadXml(wrapper.XmlData);
      }
      return wrapper._xmlDocument;
    }
  }
}
