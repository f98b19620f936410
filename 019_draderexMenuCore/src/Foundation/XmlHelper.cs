/*
 * Builds XML elements and attributes, and reads typed values from them with fallbacks. Attribute
 * readers return the given default when the attribute is missing or its text does not parse;
 * element readers search child elements by any of several names, case-insensitively, and return
 * null or false when nothing usable is found.
 */
using System;
using System.Xml;
using System.Linq;

namespace draderex.Menu.Core.Foundation
{
  public static class XmlHelper
  {
    public static XmlAttribute AddAttribute(XmlElement xmlParent, string name, string value)
    {
      XmlAttribute xmlAttribute = xmlParent.OwnerDocument.CreateAttribute(name);
      xmlAttribute.Value = value;
      xmlParent.Attributes.Append(xmlAttribute);
      return xmlAttribute;
    }

    /// <summary>
    /// A null value is written as an empty attribute; any other value is written with ToString.
    /// </summary>
    public static XmlAttribute AddAttribute(XmlElement xmlParent, string name, object value)
    {
      XmlAttribute xmlAttribute = xmlParent.OwnerDocument.CreateAttribute(name);
      xmlAttribute.Value = (value ?? string.Empty).ToString();
      xmlParent.Attributes.Append(xmlAttribute);
      return xmlAttribute;
    }

    public static XmlElement AddElement(this XmlElement xmlParent, string name)
    {
      XmlElement xmlElement = xmlParent.OwnerDocument.CreateElement(name);
      xmlParent.AppendChild(xmlElement);
      return xmlElement;
    }

    public static string GetStringValue(this XmlAttribute xmlAttribute, string @default)
    {
      if (xmlAttribute != null && xmlAttribute.Value != null)
        return xmlAttribute.Value;

      return @default;
    }

    /// <summary>
    /// Text that does not parse, such as "12x", falls back to the default rather than to zero.
    /// </summary>
    public static int? GetIntValue(XmlAttribute xmlAttribute, int? @default)
    {
      int value = 0;

      if (xmlAttribute != null && xmlAttribute.Value != null && int.TryParse(xmlAttribute.Value, out value))
        return value;

      return @default;
    }

    public static bool? GetBoolValue(this XmlAttribute xmlAttribute, bool? @default)
    {
      bool value = false;

      if (xmlAttribute != null && xmlAttribute.Value != null && bool.TryParse(xmlAttribute.Value, out value))
        return value;

      return @default;
    }

    public static Version GetVersionValue(this XmlAttribute xmlAttribute, Version @default)
    {
      Version value = null;

      if (xmlAttribute != null && xmlAttribute.Value != null && Version.TryParse(xmlAttribute.Value, out value))
        return value;

      return @default;
    }

    public static string GetStringValue(this XmlElement xmlElement, params string[] names)
    {
      if (xmlElement == null)
        return null;
      if (names == null || names.Length == 0)
        return null;

      string value = null;
      // Only direct child elements are searched, in document order, and the first whose local name
      // matches any given name wins. With names ("Width", "W"), an earlier <w> child is found
      // before a later <Width>.
      XmlElement xmlNode = xmlElement.ChildNodes.OfType<XmlElement>().FirstOrDefault(el => names.Any(n => string.Equals(el.LocalName, n, StringComparison.InvariantCultureIgnoreCase)));
      if (xmlNode != null)
        value = xmlNode.InnerText;
      // Whitespace-only text counts as missing, so an element that holds only spaces yields null.
      if (!string.IsNullOrWhiteSpace(value))
        return value;
      return null;
    }

    public static int? GetIntValue(this XmlElement xmlElement, params string[] names)
    {
      string stringValue = GetStringValue(xmlElement, names);

      if (!string.IsNullOrEmpty(stringValue))
      {
        int intValue;
        if (int.TryParse(stringValue, out intValue))
          return intValue;
      }
      return null;
    }

    /// <summary>
    /// Returns false, not null, when the element is missing or its text is not a boolean, so
    /// absence cannot be told apart from an explicit false.
    /// </summary>
    public static bool GetBoolValue(this XmlElement xmlElement, params string[] names)
    {
      string stringValue = GetStringValue(xmlElement, names);

      if (!string.IsNullOrEmpty(stringValue))
      {
        bool boolValue;
        if (bool.TryParse(stringValue, out boolValue))
          return boolValue;
      }
      return false;
    }

    public static Version GetVersionValue(this XmlElement xmlElement, params string[] names)
    {
      string stringValue = GetStringValue(xmlElement, names);

      if (!string.IsNullOrEmpty(stringValue))
      {
        Version versionValue;
        if (Version.TryParse(stringValue, out versionValue))
          return versionValue;
      }

      return null;
    }

    /// <summary>
    /// Setting InnerText and reading InnerXml makes the document escape the text, so "a&lt;b&amp;c"
    /// becomes "a&amp;lt;b&amp;amp;c". Null or empty input is returned unchanged.
    /// </summary>
    public static string Escape(string text)
    {
      if (string.IsNullOrEmpty(text))
        return text;

      XmlDocument doc = new XmlDocument();
      var element = doc.CreateElement("element");
      element.InnerText = text;
      return element.InnerXml;
    }
  }
}
