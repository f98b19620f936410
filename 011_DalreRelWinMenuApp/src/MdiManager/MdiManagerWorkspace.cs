using System;
using System.Xml;
using System.Collections.Generic;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.MdiManager
{
	/// <summary>
	/// Class representing content to be serialized for an MDI Manager workspace
	/// </summary>
	public class MdiManagerWorkspace
	{
		#region Public Variables
		/// <summary>
		/// xml representation of <see cref="draderex.Menu.Core.Interfaces.MdiManagerSettings"/> object instance
		/// </summary>
		public String XmlMdiManagerConfig;

		/// <summary>
		/// child forms that are floating
		/// </summary>
		public List<MdiChildPersistInfo> FloatingChildForms;
		#endregion

		#region Constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public MdiManagerWorkspace()
		{
			this.FloatingChildForms = new List<MdiChildPersistInfo>();
		}

		/// <summary>
		/// Object construction task
		/// </summary>
		/// <param name="objectGraph">Serialized MdiManagerWorkspace object passed to the constructor for deserialization</param>
		public MdiManagerWorkspace(string objectGraph)
		{
			// The list must exist before Deserialize, which only appends to it.
			this.FloatingChildForms = new List<MdiChildPersistInfo>();
			Deserialize(objectGraph);
		}

		/// <summary>
		/// Used when multiple objects are serialized in one message
		/// </summary>
		/// <param name="xmlObjectGraph">Xml element that represents the serialized MdiManagerWorkspace object</param>
		public MdiManagerWorkspace(XmlElement xmlObjectGraph)
		{
			this.FloatingChildForms = new List<MdiChildPersistInfo>();
			DeserializeXml(xmlObjectGraph);
		}
		#endregion

		#region Public Serialization/Deserialization
		/// <summary>
		/// Gets the serialized MdiManagerWorkspace object as a string
		/// </summary>
		/// <returns>Xml representation of MdiManagerWorkspace as a string</returns>
		public string Serialize()
		{
			// build a single element xml document of this object's data
			XmlDocument xmlThisConfigDoc = new XmlDocument();
			// The element is created by this document, so it can be appended as its root without
			// importing.
			xmlThisConfigDoc.AppendChild(this.SerializeXml(xmlThisConfigDoc));

			// return the single element document content
			return xmlThisConfigDoc.OuterXml;
		}

		/// <summary>
		/// Gets the serialized MdiManagerWorkspace object as an XmlElement
		/// </summary>
		/// <param name="xmlParentDoc">
		/// The owning document of the <see cref="XmlElement"/> serialized object
		/// </param>
		/// <returns>Xml representation of MdiManagerWorkspace as an XmlElement</returns>
		public XmlElement SerializeXml(XmlDocument xmlParentDoc)
		{
			if (xmlParentDoc == null) throw new ArgumentNullException("xmlParentDoc");

			// build a MdiManagerWorkspace element using its XmlDocument
			XmlElement xmlThisConfigElement = xmlParentDoc.CreateElement("MdiManagerWorkspace");

			// group of xmlConfigs
			XmlElement xmlXmlMdiManagerConfig = XmlHelper.AddElement(xmlThisConfigElement, "XmlMdiManagerConfig");
			{
				// the xml contents of MdiManagerSettings
				xmlXmlMdiManagerConfig.InnerXml = this.XmlMdiManagerConfig;
			}

			// group of floating child forms
			XmlElement xmlFloatingChildForms = XmlHelper.AddElement(xmlThisConfigElement, "FloatingChildForms");
			{
				// iterate through the list of floating child forms
				foreach (MdiChildPersistInfo childForm in this.FloatingChildForms)
				{
					// for each child form, add an XmlElement holding its serialized content
					XmlElement xmlFloatingChildForm = XmlHelper.AddElement(xmlFloatingChildForms, "FloatingChildForm");
					// Each child form is stored as inner XML, so its Serialize output must be a
					// well-formed XML fragment.
					xmlFloatingChildForm.InnerXml = childForm.Serialize();
				}
			}

			// return serialized MdiManagerWorkspace element
			return xmlThisConfigElement;
		}

		/// <summary>
		/// Initilizes the MdiManagerWorkspace object from the content of the passed
		///	string parameter
		/// </summary>
		/// <param name="objectGraph">
		///  Serialized MdiManagerWorkspace object passed to the constructor for deserialization
		/// </param>
		public void Deserialize(string objectGraph)
		{
			// An empty string is rejected the same way as null, before LoadXml would fail on it.
			if (String.IsNullOrEmpty(objectGraph))
				throw new ArgumentNullException("objectGraph");

			XmlDocument xmlThisConfigDoc = new XmlDocument();
			xmlThisConfigDoc.LoadXml(objectGraph);

			// verify that the single element is the MdiManagerWorkspace element
			XmlElement xmlThisConfigElement = xmlThisConfigDoc["MdiManagerWorkspace"];
			if (xmlThisConfigElement == null)
			{
				throw new ArgumentException("Xml element MdiManagerWorkspace not found.");
			}

			// deserialize the content of this document
			DeserializeXml(xmlThisConfigElement);
		}

		/// <summary>
		/// Initilizes the MdiManagerWorkspace object from the content of the passed
		///	xml element
		/// </summary>
		/// <param name="xmlObjectGraph">Xml element that represents the serialized MdiManagerWorkspace object</param>
		public void DeserializeXml(XmlElement xmlObjectGraph)
		{
			// The element name is checked here too, so callers passing an element directly get the
			// same check as Deserialize.
			if (xmlObjectGraph == null || xmlObjectGraph.Name != "MdiManagerWorkspace")
				throw new ArgumentException("Xml element MdiManagerWorkspace not found.");

			// descend from the MdiManagerWorkspace node
			XmlElement xmlThisConfigElement = xmlObjectGraph;
			if (xmlThisConfigElement == null)
			{
				throw new ArgumentException("Xml element MdiManagerWorkspace not found.");
			}
			// get the contents of the XmlMdiManagerConfig element
			XmlElement xmlXmlMdiManagerConfig = xmlThisConfigElement["XmlMdiManagerConfig"];
			if (xmlXmlMdiManagerConfig == null)
			{
				throw new ArgumentException("Xml element XmlMdiManagerConfig not found.");
			}
			// Inner XML is kept as a string and parsed by its consumer, so no settings parsing
			// happens here.
			this.XmlMdiManagerConfig = xmlXmlMdiManagerConfig.InnerXml;

			// get the contents of the FloatingChildForms element
			XmlElement xmlFloatingChildForms = xmlThisConfigElement["FloatingChildForms"];
			// Both groups are required; an empty FloatingChildForms element is accepted and yields
			// no entries.
			if (xmlFloatingChildForms == null)
			{
				throw new ArgumentException("Xml element FloatingChildForms not found.");
			}

			// iterate through the list of floating child form xml objects and add them to the list
			foreach (XmlNode nodeSettingsEntry in xmlFloatingChildForms.ChildNodes)
			{
				// Text, comment and whitespace nodes, and elements with other names, are skipped
				// rather than rejected.
				XmlElement xmlFloatingChildForm = nodeSettingsEntry as XmlElement;
				if (xmlFloatingChildForm != null && xmlFloatingChildForm.Name == "FloatingChildForm")
				{
					// add deserialized floating child form to the list
					this.FloatingChildForms.Add(new MdiChildPersistInfo(xmlFloatingChildForm.InnerXml));
				}
			}
		}
		#endregion
	}
}
