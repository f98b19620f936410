using System.Collections.Generic;
using System.Xml;
using draderex.Menu.Core.Foundation;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Persisting Information of an MdiChilfForm
	/// </summary>
	public class MdiChildPersistInfo : Dictionary<string, string>
	{
		#region public Members
		/// <summary>
		/// Name of the Implementation Type
		/// </summary>
		public string Type;
		#endregion

		#region public Constructor
		/// <summary>
		/// Default Constructor
		/// </summary>
		public MdiChildPersistInfo()
			: base(System.StringComparer.InvariantCultureIgnoreCase)
		{
		}

		/// <summary>
		/// Constructor with serialized object
		/// </summary>
		/// <param name="objectGraph">serialized object</param>
		public MdiChildPersistInfo(string objectGraph)
		{
			// This constructor does not pass the case-insensitive comparer, so keys read here are
			// matched case-sensitively, unlike instances built with the default constructor.
			Deserialize(objectGraph);
		}
		#endregion

		#region Serialization
		/// <summary>
		/// serializes this object instance
		/// </summary>
		/// <returns>serialized object</returns>
		public string Serialize()
		{
			// Layout is one root "MdiChildPersistInfo" element with a "Type" child followed by one
			// "Entry" element per key, each holding "Key" and "Value"; Deserialize reads exactly
			// this shape.
			XmlDocument xmlDoc = new XmlDocument();
			XmlElement rootElem = xmlDoc.CreateElement("MdiChildPersistInfo");
			xmlDoc.AppendChild(rootElem);

			// add Type entry
			XmlElement typeElem = rootElem.AddElement("Type");
			typeElem.InnerText = Type;

			// add entries
			foreach (string key in this.Keys)
			{
				XmlElement entryElem = rootElem.AddElement("Entry");
				XmlElement keyElem = entryElem.AddElement("Key");
				keyElem.InnerText = key;
				XmlElement valueElem = entryElem.AddElement("Value");
				valueElem.InnerText = this[key];
			}

			// return text
			return xmlDoc.OuterXml;
		}

		/// <summary>
		/// deserializes this object instance
		/// </summary>
		/// <param name="objectGraph">serialized object</param>
		public void Deserialize(string objectGraph)
		{
			// Entries are cleared before any early return, so an empty or unrecognised input
			// leaves an empty dictionary, while Type keeps its previous value.
			Clear();

			if (string.IsNullOrEmpty(objectGraph)) return;

			XmlDocument xmlDoc = new XmlDocument();
			// Malformed XML throws from LoadXml and is not caught here.
			xmlDoc.LoadXml(objectGraph);

			// get root node element
			XmlElement rootElem = xmlDoc["MdiChildPersistInfo"];
			if (rootElem == null) return;

			// get type element
			XmlElement typeElem = rootElem["Type"];
			// Without a Type element no entries are read at all.
			if (typeElem == null) return;
			Type = typeElem.InnerText;

			// read entries
			foreach (XmlNode node in rootElem.ChildNodes)
			{
				XmlElement elem = node as XmlElement;
				if ((elem == null) || (elem.Name != "Entry")) continue;
				XmlElement keyElem = elem["Key"];
				XmlElement valueElem = elem["Value"];
				if ((keyElem == null) || (valueElem == null)) continue;
				// Entries with an empty key are skipped; a duplicate key makes Add throw.
				if (string.IsNullOrEmpty(keyElem.InnerText)) continue;
				Add(keyElem.InnerText, valueElem.InnerText);
			}
		}
		#endregion
	}
}
