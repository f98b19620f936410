/*
 * Keeps program settings in an XML document with a Config root: the constructor picks the file and
 * loads it once, and from then on everything works on the copy in memory. The file is either the
 * path passed in or a fixed file below the user's application-data folder, whose folder is created
 * on demand. Every accessor reads the document element, so readConfig must run before any of them;
 * the constructor takes care of that. A key is used as one path step under /Config. String values
 * are passed through XmlConvert name encoding, and SetParamString writes the whole file back after
 * each change.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace BrineMex.Config
{
	/// <summary>
	/// Zusammenfassung für ConfigManager.
	/// </summary>
	public class ConfigManager
	{
		private static string _appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
		/// <summary>
		/// Both constants are compile-time values, so they can be used above their declarations.
		/// The static fields, however, are set in the order they are written, so _appDataPath must
		/// stay ahead of the two paths built from it.
		/// </summary>
		private static string _configurationFilePath = Path.Combine(_appDataPath, _configurationSubdirectory);
		private static string ConfigurationFile = Path.Combine(_configurationFilePath, _configurationFilename);
		
		private const string _configurationFilename = "Config.xml";

		private const string _configurationSubdirectory = "Velnevel und Velrevia\\DRADEREX\\BrineMex";

		private XmlDocument _document;
		private string _configFile;

		public ConfigManager(string configFile)
		{
			// Both null and an empty string fall through to the default file in the
			// application-data folder.
			if (configFile != null && configFile != String.Empty)
			{
				this._configFile= configFile;
			}
			else
			{
				// get directory info object for physical folders path
				DirectoryInfo aDir = new DirectoryInfo(_appDataPath);

				// If subdir doesn't exist, create it
				if(!Directory.Exists(_configurationFilePath))
				{
					// The subdirectory is a nested relative path, so this one call creates every
					// missing level of it below the application-data folder.
					aDir.CreateSubdirectory(_configurationSubdirectory);
					
				}

				this._configFile = Path.GetFullPath(ConfigurationFile);
			}

			readConfig();

		}

		public string ConfigFile
		{
			get
			{
				return this._configFile;
			}
		}


		/// <summary>
		/// Konfiguration aus der Datei lesen
		/// </summary>
		private void readConfig()
		{
			
			_document = new XmlDocument();
			// With no resolver set, loading does not fetch external DTDs or entities that the file
			// refers to.
			_document.XmlResolver = null;

			if (File.Exists(this._configFile))
			{
				try
				{
					_document.Load(this._configFile);
				}
				catch (Exception)
				{
					// If the file cannot be parsed, the settings start from an empty Config root;
					// the next save then overwrites the file on disk.
					_document.AppendChild(_document.CreateElement("Config"));
				}
			}
			else
			{
				_document.AppendChild(_document.CreateElement("Config"));
			}
		}

		public string GetParamString(string strKey)
		{
			// For example, the key "Width" becomes the XPath "/Config/Width". A key that is not
			// found gives null, not an empty string.
			XmlNode node = _document.DocumentElement.SelectSingleNode(@"/Config/" + strKey);
			if (node != null)
				return System.Xml.XmlConvert.DecodeName(node.InnerText);
			return null;
		}

		public void SetParamString(string strKey, string strValue)
		{
			XmlNode node = _document.DocumentElement.SelectSingleNode(@"/Config/" + strKey);
			if (node == null)
			{
				node = _document.CreateElement(strKey);
				_document.DocumentElement.AppendChild(node);
			}
			// RemoveAll drops both the old children and the attributes, so the new text replaces
			// the value instead of adding to it.
			node.RemoveAll();
			// Encoding makes characters that are not allowed in names storable; for example, "a b"
			// is stored as "a_x0020_b" and GetParamString decodes it back.
			node.AppendChild(_document.CreateTextNode(System.Xml.XmlConvert.EncodeName(strValue)));
            SaveConfig();
		}

		public XmlNode GetParamNode(string strKey)
		{
			XmlNode node = _document.DocumentElement.SelectSingleNode(@"/Config/" + strKey);
			return node;
		}


		public XmlNode CreateNode(string name)
		{
			// The new element is added at the end of the root and returned; it only reaches the
			// file when SaveConfig runs.
			return _document.DocumentElement.AppendChild(_document.CreateNode(XmlNodeType.Element, name, ""));
		}


		/// <summary>
		/// speichert Konfiguration
		/// </summary>
		public void SaveConfig()
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = System.Text.Encoding.ASCII;
			settings.Indent = true;
			XmlWriter writer = XmlWriter.Create(this._configFile, settings);
			_document.WriteTo(writer);
			// Closing the writer flushes the output and releases the file; the file is recreated
			// on each save.
			writer.Close();
		}		
	}
}
