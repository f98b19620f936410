/*
 * Loads and saves the application's settings through a ConfigManager built for an optional file
 * path. The constructor reads each setting once into fields; the properties then work only on
 * those fields, and SaveConfig writes them all back. Phone replacement characters are kept as one
 * flat list of alternating old/new strings, stored in XML as ReplacementChar elements with Old and
 * New children.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using BrineMex.Config;

namespace BrineMex
{
	public class Configuration
	{
		private ConfigManager _configManager;

		private string _outlookEntryId = null;
		private string _phonePrefix = null;
		private ArrayList _phoneReplacementChars;

		private bool _setDefaults = false;

		private string _draderexApplication = null;
		private int _draderexMandant = 0;
		private bool _draderexLink = false;

		public Configuration() : this(null) {
		}

		public Configuration( string configFile )
		{
			_configManager = new ConfigManager(configFile);
			// Records whether the config file was missing at construction, so
			// PhoneReplacementChars can supply defaults later.
			_setDefaults = !File.Exists(_configManager.ConfigFile);
			_outlookEntryId = _configManager.GetParamString("OutlookEntryId");
			_phonePrefix = _configManager.GetParamString("PhonePrefix");
			_draderexApplication = _configManager.GetParamString("DraderexApplication");
			_draderexMandant = Convert.ToInt32(_configManager.GetParamString("DraderexClient"));
			_draderexLink = Convert.ToBoolean(_configManager.GetParamString("DraderexLink"));

			_phoneReplacementChars = new ArrayList();
			XmlNode repChars = _configManager.GetParamNode("ReplacementChars");
			if (null != repChars)
			{
				foreach (XmlNode aNode in repChars.ChildNodes)
				{
					// Only entries with exactly two children, Old first and New second, are taken;
					// any other shape is skipped without error.
					if (aNode.Name == "ReplacementChar" && aNode.ChildNodes.Count == 2 && aNode.ChildNodes[0].Name == "Old" && aNode.ChildNodes[1].Name == "New")
					{
						// Old is added before New so the flat list stays in old/new pairs, e.g.
						// ["/", " ", "-", " "].
						_phoneReplacementChars.Add(XmlConvert.DecodeName(aNode.ChildNodes[0].InnerText));
						_phoneReplacementChars.Add(XmlConvert.DecodeName(aNode.ChildNodes[1].InnerText));
					}
				}
			}
		}

		public string OutlookEntryId
		{
			get { return _outlookEntryId; }
			set { _outlookEntryId = value; }
		}

		public string PhonePrefix
		{
			get { return _phonePrefix; }
			set { _phonePrefix = value; }
		}

		public string DraderexApplication
		{
			get { return _draderexApplication; }
			set { _draderexApplication = value; }
		}

		public int DraderexMandant
		{
			get { return _draderexMandant; }
			set { _draderexMandant = value; }
		}

		public bool DraderexLink
		{
			get { return _draderexLink; }
			set { _draderexLink = value; }
		}

		public ArrayList PhoneReplacementChars
		{
			get
			{
				// Defaults are added only when no file existed and the list is still empty, and
				// they stay in the list, so SaveConfig writes them out.
				if (_setDefaults && _phoneReplacementChars.Count == 0)
				{
					// Two pairs: "/" becomes a space and "-" becomes a space.
					_phoneReplacementChars.AddRange(new string[] {"/", " ", "-", " "});
				}
				return _phoneReplacementChars;
			}
			set { _phoneReplacementChars = value; }
		}

		public void SaveConfig()
		{
			_configManager.SetParamString("OutlookEntryId", _outlookEntryId);
			_configManager.SetParamString("PhonePrefix", _phonePrefix);
			_configManager.SetParamString("DraderexApplication", _draderexApplication);
			_configManager.SetParamString("DraderexClient", _draderexMandant.ToString());
			_configManager.SetParamString("DraderexLink", _draderexLink.ToString());
			XmlNode repChars = _configManager.GetParamNode("ReplacementChars");
			if (null == repChars)
			{
				repChars = _configManager.CreateNode("ReplacementChars");
			}
			else
			{
				// Clears the existing entries so the loop below does not append duplicates of
				// earlier ones.
				repChars.RemoveAll();
			}

			_configManager.SaveConfig();
			// Each pass reads two entries, the old value at i and the new value at ++i, so i
			// advances by two per pair.
			for (int i = 0; i < PhoneReplacementChars.Count; i = i + 1)
			{
				// old 
				XmlNode repChar = repChars.AppendChild(_configManager.CreateNode("ReplacementChar"));
				XmlNode repOld = repChar.AppendChild(_configManager.CreateNode("Old"));
				repOld.InnerText = XmlConvert.EncodeName((string)PhoneReplacementChars[i]);
				// new 
				XmlNode repNew = repChar.AppendChild(_configManager.CreateNode("New"));
				repNew.InnerText = XmlConvert.EncodeName((string)PhoneReplacementChars[++i]);
			}
			_configManager.SaveConfig();
		}
	}
}
