/*
 * Detect reads the process environment into "NAME=value" strings, sorts them, marks the detection
 * Installed and stores a hash code of the list. ToListViewItems splits each string at its first
 * '=' and adds an error row when a fresh hash no longer matches the stored one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DalvaFen.Properties;

namespace DalvaFen.Detectors
{
	/// <summary>
	/// Lists the environment variables of this process as "NAME=value", sorted by name.
	/// </summary>
	public class EnvironmentVariables : DetectInformationBase
	{
		public List<string> Variables = new List<string>();

		public EnvironmentVariables() : base()
		{
			Name = Strings.Environment_variables;
		}

		public override void Detect()
		{
			foreach (DictionaryEntry variable in Environment.GetEnvironmentVariables())
			{
				Variables.Add(variable.Key + "=" + StringHelper.NormalizeAnsi(variable.Value as string));
			}
			// Ordinal comparison ignoring case, so the order does not depend on the culture.
			Variables.Sort(StringComparer.OrdinalIgnoreCase);
			DetectionState = DetectionState.Installed;
			HashCode = GetHashCode();
		}

		public override Int32 GetHashCode()
		{
			Int32 hashCode = base.GetHashCode();
			foreach (var variable in Variables)
			{
				// XOR over the entries: the order of Variables does not change the result, and two
				// identical strings cancel each other out.
				hashCode = hashCode ^ variable.GetHashCode();
			}
			return hashCode;
		}

		public override ListViewItem[] ToListViewItems()
		{
			var listViewItems = new List<ListViewItem>();

			foreach (var variable in Variables)
			{
				// Splits at the first '=', so any '=' inside a value stays in the value, which
				// also becomes the item's Tag.
				int split = variable.IndexOf('=');
				listViewItems.Add(new ListViewItem(new string[] { variable.Substring(0, split), variable.Substring(split + 1) }) { Tag = variable.Substring(split + 1) });
			}
			listViewItems.Add(new ListViewItem(new string[] { Strings.Hash_code, HashCode.ToString() }));
			// The error row appears when Variables changed after Detect stored its hash.
			if (HashCode != GetHashCode())
			{
				listViewItems.Add(new ListViewItem(new string[] { Strings.Error, string.Format(Strings.Calculated_hash_code___0___does_not_match_stored_hash_code_, GetHashCode()) }));
			}

			return listViewItems.ToArray();
		}

		public override TreeNode[] ToTreeNodes()
		{
			return new TreeNode[0];
		}
	}
}
