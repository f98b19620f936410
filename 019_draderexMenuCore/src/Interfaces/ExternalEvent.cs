using System;
using System.Collections.Generic;
using System.Xml;

using draderex.Menu.Core.Foundation;

namespace draderex.Menu.Core.Interfaces
{
	public class ExternalEventData
	{
		public string Event;

		public string EventId;

		private XmlDocument _rawXmlParams;

		private Dictionary<string, ExternalEventDataValue> _params;

		/// <summary>
		/// Builds the parameter map from a document whose root is &lt;event&gt;. A null document or
		/// a different root leaves the map empty and EventId null. The document is kept as given,
		/// so RawXmlParams returns it unchanged.
		/// </summary>
		public ExternalEventData(string strEvent, XmlDocument xmlParams)
		{
			Event = strEvent;
			_rawXmlParams = xmlParams;
			_params = new Dictionary<string, ExternalEventDataValue>();
			if (xmlParams != null) {
				XmlNode xmlNode = _rawXmlParams.SelectSingleNode("/event") as XmlElement;
				if (xmlNode != null) {
					// Only direct children are read. Text, comments and elements with other names
					// are skipped.
					foreach (XmlNode res in xmlNode.ChildNodes) {
						XmlElement xmlElement = res as XmlElement;
						if (xmlElement == null || (!(xmlElement.Name == "parameter") && !(xmlElement.Name == "parameters"))) {
							continue;
						}
						ExternalEventDataValue externalEventDataValue = new ExternalEventDataValue(res);
						if (!_params.ContainsKey(externalEventDataValue.Name)) {
							_params.Add(externalEventDataValue.Name, externalEventDataValue);
						} else {
							_params[externalEventDataValue.Name] = externalEventDataValue;
						}
					}
				}
			}
			// EventId comes from the parameter named eventid through the implicit string
			// conversion, so a <parameters> group with that name yields null.
			if (_params.ContainsKey("eventid")) {
				EventId = (string)_params["eventid"];
			}
		}

		public ExternalEventData(string eventName, string eventId)
		{
			Event = eventName;
			EventId = eventId;
			_params = new Dictionary<string, ExternalEventDataValue>();
			_params.Add("event", new ExternalEventDataValue("event", "string", Event));
			_params.Add("eventid", new ExternalEventDataValue("eventid", "string", EventId));
		}

		/// <summary>
		/// Returns null for a null or unknown key instead of throwing.
		/// </summary>
		public ExternalEventDataValue this[string key] => (key != null && _params.ContainsKey(key)) ? _params[key] : null;

		/// <summary>
		/// Built by ToXml on first read and then cached, so parameters added afterwards are not in
		/// the returned document.
		/// </summary>
		public XmlDocument RawXmlParams {
			get {
				if (_rawXmlParams == null) {
					_rawXmlParams = ToXml();
				}
				return _rawXmlParams;
			}
		}

		public void Add(string name, string parameter)
		{
			Add(name, "string", parameter);
		}

		/// <summary>
		/// Adding a name that already exists replaces its value.
		/// </summary>
		public void Add(string name, string type, string parameter)
		{
			if (_params.ContainsKey(name)) {
				_params[name] = new ExternalEventDataValue(name, type, parameter);
			} else {
				_params.Add(name, new ExternalEventDataValue(name, type, parameter));
			}
		}

		public Dictionary<string, ExternalEventDataValue>.KeyCollection Keys => _params.Keys;

		public Dictionary<string, ExternalEventDataValue>.ValueCollection Values => _params.Values;

		/// <summary>
		/// Writes the event name as the name attribute of &lt;event&gt; and appends each value in
		/// dictionary order.
		/// </summary>
		internal XmlDocument ToXml()
		{
			XmlDocument xmlDocument = new XmlDocument();
			XmlElement xmlElement = xmlDocument.CreateElement("event");
			xmlDocument.AppendChild(xmlElement);
			XmlAttribute xmlAttribute = xmlDocument.CreateAttribute("name");
			xmlAttribute.Value = Event;
			xmlElement.Attributes.Append(xmlAttribute);
			foreach (ExternalEventDataValue value in _params.Values) {
				xmlElement.AppendChild(value.ToXml(xmlElement));
			}
			return xmlDocument;
		}
	}

	/// <summary>
	/// A single named value that holds either text in Parameter or nested values in Parameters.
	/// ToXml picks the element name by which of the two is set.
	/// </summary>
	public class ExternalEventDataValue
	{
		public string Name;

		public string Type;

		public string Parameter;

		public Dictionary<string, ExternalEventDataValue> Parameters;

		internal ExternalEventDataValue(string name, string parameter) : this(name, "string", parameter)
		{
		}

		internal ExternalEventDataValue(string name, string type, string parameter)
		{
			Name = name;
			Type = type;
			Parameter = parameter;
		}

		internal ExternalEventDataValue(XmlNode xmlNode)
		{
			XmlElement xmlElement = xmlNode as XmlElement;
			if (xmlElement == null) {
				throw new ArgumentException("Expecting xml element <parameter> oder <parameters>.");
			}
			string name = xmlElement.Name;
			Name = XmlHelper.GetStringValue(xmlNode.Attributes["name"], Guid.NewGuid().ToString("D"));
			Type = XmlHelper.GetStringValue(xmlNode.Attributes["type"], "string");
			if (name == "parameter") {
				// Reverses the escaping in ToXml. For example, Parameter "a<b" is written as text
				// "a&lt;b" and read back as "a<b". "&amp;" is undone last, mirroring ToXml, which
				// escapes "&" first. Swapping either order would turn a literal "&lt;" into "<".
				Parameter = xmlElement.InnerText.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
				return;
			}
			if (name == "parameters") {
				Parameters = new Dictionary<string, ExternalEventDataValue>();
				// Recurses through this same constructor for each nested element, so groups can
				// nest to any depth. A repeated name keeps the last value.
				foreach (XmlNode childNode in xmlElement.ChildNodes) {
					XmlElement childElement = childNode as XmlElement;
					if (childElement == null || (!(childElement.Name == "parameter") && !(childElement.Name == "parameters"))) {
						continue;
					}
					ExternalEventDataValue externalEventDataValue = new ExternalEventDataValue(childElement);
					if (!Parameters.ContainsKey(externalEventDataValue.Name)) {
						Parameters.Add(externalEventDataValue.Name, externalEventDataValue);
					} else {
						Parameters[externalEventDataValue.Name] = externalEventDataValue;
					}
				}
				return;
			}
			throw new ArgumentException($"Expecting xml element <parameter> oder <parameters>. Found: <{name}>.");
		}

		/// <summary>
		/// Both conversions return null for a null value, which lets a null from the indexer pass
		/// through.
		/// </summary>
		public static implicit operator string(ExternalEventDataValue val)
		{
			return val?.Parameter;
		}

		public static implicit operator Dictionary<string, ExternalEventDataValue>(ExternalEventDataValue val)
		{
			return val?.Parameters;
		}

		/// <summary>
		/// Creates the element in the parent's document without attaching it. The caller appends
		/// it.
		/// </summary>
		internal XmlElement ToXml(XmlElement xmlParent)
		{
			XmlElement xmlElement;
			if (Parameters == null) {
				xmlElement = xmlParent.OwnerDocument.CreateElement("parameter");
			} else {
				xmlElement = xmlParent.OwnerDocument.CreateElement("parameters");
			}
			XmlAttribute xmlAttribute = xmlParent.OwnerDocument.CreateAttribute("name");
			xmlAttribute.Value = Name;
			xmlElement.Attributes.Append(xmlAttribute);
			XmlAttribute typeAttribute = xmlParent.OwnerDocument.CreateAttribute("type");
			typeAttribute.Value = Type;
			xmlElement.Attributes.Append(typeAttribute);
			if (Parameters == null) {
				if (Parameter != null) {
					xmlElement.InnerText = Parameter.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
				} else {
					// A null Parameter is written as empty text, so after a round trip it reads
					// back as an empty string rather than null.
					xmlElement.InnerText = string.Empty;
				}
			} else {
				foreach (ExternalEventDataValue value in Parameters.Values) {
					xmlElement.AppendChild(value.ToXml(xmlElement));
				}
			}
			return xmlElement;
		}
	}
}
