/*
 * Checks a localized .resx against its base file by collecting the name attribute of each data
 * element in both files. It then shows a debug message box for each key found in only one of them.
 * GetContents does the parsing, and Compare works out the two-way difference.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;

using System.Windows.Forms;

namespace DalreRel.Win.MenuApp
{
	public class CompareResx
	{
		public static void Compare(string baseResx, string localizedResx)
		{
			Hashtable baseContents = GetContents(baseResx);
			Hashtable localized = GetContents(localizedResx);

            // If either file does not exist, the check ends without showing any message.
            if (baseContents == null || localized == null)
                return;

			bool difference = false;

			foreach (string key in baseContents.Keys)
			{
				if (!localized.ContainsKey(key))
				{
					difference = true;
					MessageBox.Show(String.Format("Key only found in '{0}' - not translated yet:\r\n'{1}'", baseResx, key), "Debug");
				}
			}

			foreach (string key in localized.Keys)
			{
				if (!baseContents.ContainsKey(key))
				{
					difference = true;
					MessageBox.Show(String.Format("Key only found in '{0}' - possible error: '{1}'", localizedResx, key), "Debug");
				}
			}

		}

		private static Hashtable GetContents(string resx)
		{
			string resxFullpath = resx;

			if (!File.Exists(resxFullpath))
				return null;

			Hashtable result = new Hashtable();

			XmlDocument xdoc = new XmlDocument();
			// With no resolver, external references in the file are not fetched while it loads.
			xdoc.XmlResolver = null;
			xdoc.Load(resxFullpath);

			foreach (XmlNode node in xdoc.ChildNodes)
			{
				if (node.Name.ToLower() == "root")
				{
					foreach (XmlNode data in node.ChildNodes)
					{
						// Only data elements directly under root are counted. A name that appears
						// twice makes Hashtable.Add throw.
						if ((data.Name.ToLower() == "data") && (data.Attributes["name"] != null) && (data.Attributes["name"].Value != null))
							result.Add(data.Attributes["name"].Value, null);
					}
				}
			}
			return result;
		}
	}


}
