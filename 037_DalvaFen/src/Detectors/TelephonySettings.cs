/*
 * Reads the telephony dialing locations from the local machine registry and, for each one, looks
 * up its country in the country list to add the region name, country code and dialing rules.
 * Detect fills Locations and CountryCount, sets the detection state and stores a hash. The list
 * view summarises the counts, and the tree view shows one node per location with its details.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;
using DalvaFen.Properties;

namespace DalvaFen.Detectors
{
	/// <summary>
	/// Lists the dialing locations of the telephony settings with their country/region and its
	/// dialing rules.
	/// </summary>
	public class TelephonySettings : DetectInformationBase
	{
		const string telephonyKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Telephony";

		public class DialingLocation
		{
			public string LocationName;
			public string AreaCode;
			public int CountryId;
			public string CountryRegion;
			public string CountryCode;
			public string[] DialingRules;
		}

		public List<DialingLocation> Locations = new List<DialingLocation>();
		public int CountryCount;

		public TelephonySettings() : base()
		{
			Name = Strings.TelephonySettings;
		}

		public override void Detect()
		{
			try
			{
				using (var countriesKey = Registry.LocalMachine.OpenSubKey(telephonyKey + @"\Country List"))
				using (var locationsKey = Registry.LocalMachine.OpenSubKey(telephonyKey + @"\Locations"))
				{
					// A missing country list counts as zero countries and leaves every location
					// without country details.
					CountryCount = countriesKey == null ? 0 : countriesKey.SubKeyCount;
					if (locationsKey != null)
					{
						foreach (var locationName in locationsKey.GetSubKeyNames())
						{
							using (var locationKey = locationsKey.OpenSubKey(locationName))
							{
								// The location name falls back to the subkey name when the Name
								// value is missing; a missing Country value gives id 0.
								var location = new DialingLocation
								{
									LocationName = StringHelper.NormalizeAnsi((locationKey.GetValue("Name") ?? locationName).ToString()),
									AreaCode = StringHelper.NormalizeAnsi((locationKey.GetValue("AreaCode") ?? "").ToString()),
									CountryId = Convert.ToInt32(locationKey.GetValue("Country") ?? 0)
								};
								// the rules (same area, long distance, international) come from the country list
								using (var countryKey = countriesKey == null ? null : countriesKey.OpenSubKey(location.CountryId.ToString()))
								{
									// Country subkeys are named by the decimal id, so CountryId 49
									// opens subkey "49"; when none exists, CountryRegion,
									// CountryCode and DialingRules stay null.
									if (countryKey != null)
									{
										location.CountryRegion = StringHelper.NormalizeAnsi((countryKey.GetValue("Name") ?? "").ToString());
										location.CountryCode = (countryKey.GetValue("CountryCode") ?? "").ToString();
										// Missing rule values become empty strings, so the array
										// always has three entries.
										location.DialingRules = new string[] { (countryKey.GetValue("SameAreaRule") ?? "").ToString(), (countryKey.GetValue("LongDistanceRule") ?? "").ToString(), (countryKey.GetValue("InternationalRule") ?? "").ToString() };
									}
								}
								Locations.Add(location);
							}
						}
					}
				}
				// No locations, including a missing Locations key, reports NotInstalled rather
				// than an error.
				DetectionState = Locations.Count > 0 ? DetectionState.Installed : DetectionState.NotInstalled;
			}
			catch (Exception ex)
			{
				DetectionState = DetectionState.Error;
				ErrorMessage = ex.Message;
			}
			finally
			{
				HashCode = GetHashCode();
			}
		}

		public override Int32 GetHashCode()
		{
			// Only the country count and each location's name, area code and country id enter the
			// hash; the country details looked up from the list do not.
			Int32 hashCode = base.GetHashCode() ^ CountryCount;
			foreach (var location in Locations)
			{
				hashCode = hashCode ^ (location.LocationName ?? "").GetHashCode() ^ (location.AreaCode ?? "").GetHashCode() ^ location.CountryId;
			}
			return hashCode;
		}

		public override ListViewItem[] ToListViewItems()
		{
			var listViewItems = new List<ListViewItem>();

			listViewItems.Add(new ListViewItem(new string[] { Strings.Name, Name }));
			listViewItems.Add(new ListViewItem(new string[] { Strings.Locations, Locations.Count.ToString() }));
			listViewItems.Add(new ListViewItem(new string[] { Strings.Countries_Regions, CountryCount.ToString() }));
			listViewItems.Add(new ListViewItem(new string[] { Strings.Hash_code, HashCode.ToString() }));
			if (!string.IsNullOrEmpty(ErrorMessage))
			{
				listViewItems.Add(new ListViewItem(new string[] { Strings.Error, ErrorMessage }));
			}

			return listViewItems.ToArray();
		}

		public override TreeNode[] ToTreeNodes()
		{
			var nodes = new List<TreeNode>();
			var rm = new ResourceManager(DetectionInfo.StringResourcesPath, GetType().Assembly);

			foreach (var location in Locations)
			{
				var items = new List<ListViewItem>();
				items.Add(new ListViewItem(new string[] { Strings.Area_Code, location.AreaCode }));
				// Without country details, the numeric country id is shown instead.
				items.Add(new ListViewItem(new string[] { Strings.Country_Region, location.CountryRegion ?? location.CountryId.ToString() }));
				items.Add(new ListViewItem(new string[] { Strings.Country_Code, location.CountryCode }));
				if (location.DialingRules != null)
				{
					foreach (DialingRuleType ruleType in Enum.GetValues(typeof(DialingRuleType)))
					{
						// Each DialingRuleType value indexes the three-element rules array, so the
						// enum's numeric values must stay within 0 to 2 and follow the array's
						// order.
						items.Add(new ListViewItem(new string[] { rm.GetString("DialingRuleType_" + ruleType.ToString()), location.DialingRules[(int)ruleType] }));
					}
				}
				nodes.Add(new TreeNodeEx(location.LocationName, 0, items.ToArray()));
			}

			return nodes.ToArray();
		}

		public override DisplayState GetDisplayState()
		{
			// No locations shows as not available instead of the base class's state.
			if (DetectionState == DetectionState.NotInstalled)
			{
				return DisplayState.NotAvailable;
			}
			return base.GetDisplayState();
		}
	}
}
