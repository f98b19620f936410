/*
 * Lists installed ODBC drivers from the registry. Detect reads each value name under
 * ODBCINST.INI\ODBC Drivers, opens the subkey of the same name under ODBCINST.INI and wraps it. It
 * keeps only drivers whose file usage is NOT_FILE_BASED and sorts them by driver name. The hash,
 * count and tree nodes shown afterwards all come from DriverList.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Xml.Xsl;
using System.Data.SqlClient;
using DalvaFen;
using System.Data.Common;
using System.Data.Odbc;
using System.Windows.Forms;

namespace DalvaFen.Detectors
{
	public class ODBCDrivers : DetectInformationBase
	{
		public List<ODBCDriverWrapper> DriverList = new List<ODBCDriverWrapper>();

		public ODBCDrivers() : base()
		{
			Name = Properties.Strings.ODBC_Drivers;
		}

		public override void Detect()
		{
			try
			{
				RegistryKey rootHKLM = Registry.LocalMachine.OpenSubKey(@"Software\ODBC\ODBCINST.INI");

				// The value names under ODBC Drivers are the driver names, and each has its own
				// subkey directly under ODBCINST.INI. A missing key throws and leaves DriverList
				// as built so far.
				foreach (var driverKey in rootHKLM.OpenSubKey("ODBC Drivers").GetValueNames())
				{
					ODBCDriverWrapper driverRecord = new ODBCDriverWrapper(rootHKLM.OpenSubKey(driverKey));
					// Drivers that report any file-based usage are left out.
					if (driverRecord.FileUsage == SQLFileUsage.NOT_FILE_BASED)
						DriverList.Add(driverRecord);
				}

				DriverList.Sort(delegate (ODBCDriverWrapper d1, ODBCDriverWrapper d2) { return d1.DriverName.CompareTo(d2.DriverName); });
			}
			catch
			{ }
			finally
			{
				// Computed even after a failure, so the stored hash matches the partial list.
				HashCode = GetHashCode();
			}
		}

		public override Int32 GetHashCode()
		{
			Int32 hashCode = base.GetHashCode();
			foreach (var driver in DriverList)
			{
				hashCode = hashCode ^ driver.GetHashCode();
			}
			return hashCode;
		}

		public override ListViewItem[] ToListViewItems()
		{
			var listViewItems = new List<ListViewItem>();

			listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Name, Properties.Strings.ODBC_Drivers }));
			listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Driver_Count, DriverList.Count.ToString() }));
			listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Hash_code, this.HashCode.ToString() }));

			return listViewItems.ToArray();
		}

		public override TreeNode[] ToTreeNodes()
		{
			var items = new List<TreeNode>();

			DriverList.ForEach(delegate (ODBCDriverWrapper oDriver)
			{
				items.Add(oDriver.ToTreeNode());
			}
			);

			return items.ToArray();
		}

		public override DisplayState GetDisplayState()
		{
			if (DriverList.Count > 0)
			{
				return DisplayState.Ok;
			}

			return DisplayState.NotAvailable;
		}
	}
}
