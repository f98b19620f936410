/*
 * Copies contact records from a SQL Server view into an Outlook contacts folder. A caller runs
 * Prepare first, which logs on to Outlook, resolves or picks the target folder, and counts the
 * view's rows. Start then reconnects to the database, optionally clears the folder, and creates or
 * updates one ContactItem per row. Outlook contacts are matched to rows by a "draderexExported:"
 * marker written into a chosen user field. Errors and warnings collect in the Protocol text and
 * are raised through events, while StatusChanged reports progress; Stop or Dispose hands the COM
 * objects back and closes the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;
using Diag = System.Diagnostics;
using Marshal = Microsoft.Office.Interop.Outlook.ComObject;

namespace BrineMex
{
	public class Export : IDisposable
	{

		/// <summary>
		/// Columns the view must provide; _ExecuteExport aborts when any is missing, and each one
		/// is also treated as exportable even when it is not an ExportableOutlookProperty name.
		/// </summary>
		private string[] _requiredFields = new string[] { "DraderexCaption", "DraderexService", "DraderexAlias", "DraderexRecordId", "CompanyName", "LastName" };

		private _Application _outlookApp = null;
		private _NameSpace _outlookNs = null;
		MAPIFolder _contactsFolder = null;
		/// <summary>
		/// Opened in Prepare only for the row count and closed there, then opened again by Start
		/// for the export itself.
		/// </summary>
		private SqlConnection _draderexConnection = null;

		private Configuration _config = null;
		private Parameter _parameter = null;

		/// <summary>
		/// Every protocol message is appended here followed by two newlines, so the property
		/// returns the whole run's log as one text.
		/// </summary>
		private string _protocol = ""; 

		/// <summary>
		/// Set only by Prepare, or by the folder picker it calls; Start and
		/// OutlookContactsFolderName throw while it is false, and Stop resets it.
		/// </summary>
		private bool _prepared = false;
		/// <summary>
		/// Checked between deletions in _CleanupOutlook and between rows in _ExportData; once set
		/// it stays set for this instance.
		/// </summary>
		private bool _canceled = false;

		/// <summary>
		/// Applied after spaces are removed: an optional "+", digits, then "(area)", "digits/" or
		/// digits, then digits with at most one inner hyphen. "+49 (89) 123-456" becomes
		/// "+49(89)123-456" and matches; "089/12345" matches through the "digits/" branch; any
		/// letter makes the match fail.
		/// </summary>
		private Regex _phoneNumerRegex = new Regex(@"^\+? \d* (\(\d+\) | \d* / | \d*) (\d+\-?\d+ | \d*)?$", RegexOptions.IgnorePatternWhitespace);

		#region Events

		public event StatusChangedDelegate StatusChanged;
		public event ProtocolItemAddedDelegate ProtocolItemAdded;
		public event ExportFinishedDelegate ExportFinished;

		#endregion

		public Export(Parameter parameter, Configuration config)
		{
			_parameter = parameter;
			_config = config;
		}

		/// <summary>
		/// Returns true only when Outlook logon succeeded, a contacts folder is set and the count
		/// query ran; on a false result ExportFinished is raised before returning.
		/// </summary>
		public bool Prepare()
		{

			try
			{
				_outlookApp = new Microsoft.Office.Interop.Outlook.Application();
				_outlookNs = _outlookApp.GetNamespace("MAPI");
				// Any failure while creating the application or logging on ends preparation at
				// once, before the folder or database is touched.
				_outlookNs.Logon(null, null, true, true);
			}
			catch (Exception ex)
			{
				_prepared = false;
				_HandleError(ex.ToString());
				_NotifyExportFinished();
				return false;
			}

			// A stored entry id from an earlier folder choice is tried first, so later runs need
			// no dialog.
			if (_outlookNs != null && _config.OutlookEntryId != null && _config.OutlookEntryId.Length > 0)
			{
				try
				{
					_contactsFolder = _outlookNs.GetFolderFromID(_config.OutlookEntryId);
					_prepared = (_contactsFolder != null);
				}
				catch (Exception ex)
				{
					_HandleError(ex.ToString());
					_prepared = false;
				}
			}

			// ChooseDestination forces the picker even when the stored folder resolved; in batch
			// mode no dialog can be shown, so the run is marked unprepared with an explanatory
			// error.
			if (_contactsFolder == null || _parameter.ChooseDestination)
			{
				if (_outlookNs != null)
				{
					if (_parameter.Batch == false)
					{
						_prepared = _SelectOutlookContactsFolder();
					}
					else
					{
						_HandleError("Der Kontaktdaten-Export konnte im Batch-Modus nicht durchgeführt werden, weil kein Outlook-Ziel-Ordner ausgewählt wurde.\n\n" +
							"Starten Sie das Tool zum Konfigurieren bitte mit dem Parameter -config. Dabei ist zu beachten, " +
							"dass der Windows-Benutzer, unter dem draderex.ContactsToOutlook konfiguriert wird, " +
							"der selbe Benutzer sein muss, unter dem der geplante Task ausgeführt wird.");
						_prepared = false;
					}
				}
			}

			// The count query runs even when the folder step failed, so a database error is
			// reported in the same run; its result sets Count.
			try
			{
				_draderexConnection = new SqlConnection("database=" + _parameter.Database + ";server=" + _parameter.Server + ";Trusted_Connection=Yes");
				_draderexConnection.Open();
				if (!_CountExportContacts())
				{
					_prepared = false;
					_NotifyExportFinished();
					return false;
				}
				else
				{
					// On success the connection is closed and dropped; Start opens a fresh one.
					_draderexConnection.Close();
					_draderexConnection = null;
				}
			}
			catch (DbException ex)
			{
				_prepared = false;
				_HandleError(string.Format("Es ist ein Fehler beim Verbinden mit der Datenbank aufgetreten:\n\n{0}", ex.Message));
				_NotifyExportFinished();
				return false;
			}

			if (!_prepared)
				_NotifyExportFinished();
			return _prepared;

		}

		/// <summary>
		/// Requires a successful Prepare. Only DbException is caught here and written to the
		/// protocol; ExportFinished is raised after the export, or straight away when no folder is
		/// set.
		/// </summary>
		public void Start()
		{

			if (!_prepared)
				throw new Exception("The method Prepare() has to be executed first!");

			if (_contactsFolder != null)
			{
				try
				{
					_draderexConnection = new SqlConnection("database=" + _parameter.Database + ";server=" + _parameter.Server + ";Trusted_Connection=Yes");
					_draderexConnection.Open();
					// Cleanup runs before the export, so with Cleanup set the folder holds only
					// contacts from this run, unless Cancel stopped the deletion early.
					if (_parameter.Cleanup)
						_CleanupOutlook();
					if (!_canceled)
						_ExecuteExport();
				}
				catch (DbException ex)
				{
					_NotifyProtocolItemAdded(ex.Message);
				}
			}

			_NotifyExportFinished();

		}

		/// <summary>
		/// Hands folder, namespace and application to Marshal.ReleaseComObject in that order,
		/// closes an open connection and clears _prepared, so Prepare must run again before Start.
		/// </summary>
		public void Stop()
		{

			if (_contactsFolder != null)
			{
				Marshal.ReleaseComObject(_contactsFolder);
				_contactsFolder = null; 
			}
			if (_outlookNs != null)
			{
				Marshal.ReleaseComObject(_outlookNs);
				_outlookNs = null; 
			}
			if (_outlookApp != null)
			{
				Marshal.ReleaseComObject(_outlookApp);
				_outlookApp = null; 
			}
			if (_draderexConnection != null)
			{
				if (_draderexConnection.State == ConnectionState.Open)
				{
					_draderexConnection.Close();
					_draderexConnection = null; 
				}
			}
			_prepared = false;

		}

		/// <summary>
		/// Only raises a flag; the running loops stop at their next check, so the current contact
		/// or deletion is finished first.
		/// </summary>
		public void Cancel()
		{
			_canceled = true;
		}

		/// <summary>
		/// Set by _HandleError only; warnings from _HandleWarning leave it unchanged.
		/// </summary>
		public bool InErrorState { get; private set; }

		public string OutlookContactsFolderName
		{
			get
			{
				if (!_prepared)
					throw new Exception("The method Prepare() has to be executed first!");

				return _contactsFolder.Name;
			}
		}

		public int Count
		{
			get
			{
				return this._totalItemsCount;
			}
		}

		public string Protocol
		{
			get
			{
				return _protocol;
			}
		}


		#region Methods for counting

		/// <summary>
		/// Stays -1 until the count query returns a row; the value is passed as the total to every
		/// export status event.
		/// </summary>
		private int _totalItemsCount = -1;

		/// <summary>
		/// Runs the count statement on the open connection and stores the first column of the first
		/// row. Any SqlException is reported as a missing view, other exceptions with their
		/// message; both return false.
		/// </summary>
		private bool _CountExportContacts()
		{
			SqlDataReader draderexReader = null;
			try
			{
				draderexReader = new SqlCommand(_GetSqlStatement(true), _draderexConnection).ExecuteReader();
				if (draderexReader.Read())
					_totalItemsCount = draderexReader.GetInt32(0);
			}
			catch (System.Data.SqlClient.SqlException)
			{
				_HandleError(
					string.Format("Die SQL-View '{0}'ist unter der Datenbank '{1}' nicht installiert.\n" +
					"Benachrichtigen Sie diesbezüglich Ihren Administrator.", _parameter.View, _parameter.Database));
				return false;
			}
			catch (Exception ex)
			{
				_HandleError(ex.Message);
				return false;
			}
			finally
			{
				if (draderexReader != null)
					if (!draderexReader.IsClosed)
						draderexReader.Close();
			}

			return true;
		}

		/// <summary>
		/// Uses string.Equals, so the comparison is ordinal and case-sensitive: "lastname" does not
		/// match "LastName".
		/// </summary>
		private bool StringArrayContains(string[] values, string value)
		{
			foreach (string itemVal in values)
			{
				if(itemVal.Equals(value))
				    return true;
			}

			return false;
		}

		#endregion

		#region Methods for exporting

		/// <summary>
		/// Reads the view twice: first with KeyInfo to get column names from the schema table, then
		/// for the data. A column counts as exportable when its name is an
		/// ExportableOutlookProperty value or a required field; every column is listed as
		/// available. Duplicate column names make Dictionary.Add throw, and the catch reports that
		/// as an error.
		/// </summary>
		private void _ExecuteExport()
		{

			Dictionary<string, int> availableFields = new Dictionary<string, int>();
			Dictionary<string, int> exportableFields = new Dictionary<string, int>();

			SqlDataReader draderexReader = null;
			try
			{
				// Mit dem Kommando holen wir uns die im Result-Set verfügbaren Felder...
				draderexReader = new SqlCommand(_GetSqlStatement(false), _draderexConnection).ExecuteReader(CommandBehavior.KeyInfo);

				DataTable lSchema = draderexReader.GetSchemaTable();
				foreach (DataRow itemRow in lSchema.Rows)
				{
					string columnName = itemRow["ColumnName"].ToString();
					if (Enum.IsDefined(typeof(ExportableOutlookProperty), columnName) || StringArrayContains(_requiredFields, columnName))
					{
						exportableFields.Add(columnName, Convert.ToInt32(itemRow["ColumnOrdinal"]));
					}
					availableFields.Add(columnName, Convert.ToInt32(itemRow["ColumnOrdinal"]));
				}

				draderexReader.Close(); 

				// Wenn Felder fehlen, können wir die Erstellung des Exports abbrechen...
				List<string> lMissingFields = new List<string>(); 
				// The check uses availableFields, so a required column is found whatever its type,
				// e.g. a view lacking LastName produces "Folgende Pflichtfelder fehlen in der View
				// ...: LastName" and no contact is touched.
				foreach (string itemFieldName in _requiredFields)
				{
					if (!availableFields.ContainsKey(itemFieldName))
						lMissingFields.Add(itemFieldName); 
				}
				if (lMissingFields.Count > 0)
				{
					string missingFields = string.Join(", ", lMissingFields.ToArray()); 
					_HandleError(string.Format("Folgende Pflichtfelder fehlen in der View {0}: {1}", _parameter.View, missingFields)); 
					return; 
				}

				// Dann führen wir das Kommando aus und holen uns das gesamte Result-Set...
				draderexReader = new SqlCommand(_GetSqlStatement(false), _draderexConnection).ExecuteReader();
				_ExportData(draderexReader, exportableFields);
			}
			catch (Exception ex)
			{
				if (draderexReader != null)
					if (!draderexReader.IsClosed)
					{
						draderexReader.Close();
						draderexReader = null;
					}
				_HandleError(ex.Message);
			}
			finally
			{
				if (draderexReader != null)
					if (!draderexReader.IsClosed)
					{
						draderexReader.Close();
						draderexReader = null;
					}
			}

		}

		/// <summary>
		/// Each event is raised only when a handler is attached; handlers run synchronously on the
		/// exporting thread.
		/// </summary>
		private void _NotifyStatusChanged(string source, string item, string status, int totalItemsCount, int finishedItemsCount)
		{
			if (StatusChanged != null)
				StatusChanged(source, item, status, totalItemsCount, finishedItemsCount);
		}

		private void _NotifyProtocolItemAdded(string protocolItem)
		{
			_protocol += protocolItem + Environment.NewLine + Environment.NewLine; 
			if (ProtocolItemAdded != null)
				ProtocolItemAdded(protocolItem);
		}

		private void _NotifyExportFinished()
		{
			if (ExportFinished != null)
				ExportFinished();
		}

		/// <summary>
		/// Deletes every item in the target folder, from the highest index down to 1 so lower
		/// indexes stay valid after each Remove. A failing pass waits 100 ms and starts over with a
		/// fresh count, up to three passes, and the third failure is rethrown to the caller.
		/// </summary>
		private void _CleanupOutlook()
		{
			Items items = _contactsFolder.Items;
			try
			{
				for (int i = 3; i > 0; i--)
				{
					try
					{
						int itemCount = items.Count;
						int counter = 1;
						if (itemCount > 0)
						{
							_NotifyStatusChanged("Outlook", null, "Kontakte werden gelöscht...", items.Count, 0);
						}
						for (int itemCounter = itemCount; itemCounter > 0; itemCounter--)
						{
							ContactItem cItem = null;
							try
							{
								// GetFirst is read only to show company and last name in the
								// status; failures there are ignored and the item is still removed
								// by index.
								cItem = (ContactItem)items.GetFirst();
								_NotifyStatusChanged("Outlook", cItem.CompanyName + ", " + cItem.LastName, null, itemCount, counter);
							}
							catch (Exception) { }
							finally
							{
								if (cItem != null)
								{
									Marshal.FinalReleaseComObject(cItem);
									cItem = null;
								}
							}
							items.Remove(itemCounter);
							// For 5 items the loop removes indexes 5, 4, 3, 2, 1 while counter
							// reports 1 to 5 as finished.
							counter++;
							if (_canceled)
							{
								break;
							}
						}
						// Leaves the retry loop after a full or canceled pass; only an exception
						// reaches the catch that retries.
						break;
					}
					catch
					{
						if (i > 1)
						{
							Thread.Sleep(100);
							continue;
						}
						throw;
					}
				}
			}
			finally
			{
				Marshal.ReleaseComObject(items);
			}
		}

		private void _HandleError(string message)
		{
            InErrorState = true;
			_NotifyProtocolItemAdded(message); 
		}

		private void _HandleWarning(string message)
		{
			_NotifyProtocolItemAdded(message); 
		}

		/// <summary>
		/// The view name from the parameters is inserted as is, e.g. View "dbo.Kontakte" gives
		/// "select count(*) as counter from dbo.Kontakte" or "select * from dbo.Kontakte".
		/// </summary>
		private string _GetSqlStatement(bool lCountStatement)
		{
			if (lCountStatement)
				return string.Format("select count(*) as counter from {0}", _parameter.View);
			else
				return string.Format("select * from {0}", _parameter.View);
		}

		/// <summary>
		/// Looks the column up by name, so a column missing from the reader throws; SQL NULL
		/// becomes "" and any other value its ToString text.
		/// </summary>
		private string _GetFieldData(SqlDataReader draderexReader, string fieldName)
		{
			int ordinal = draderexReader.GetOrdinal(fieldName);
			if (draderexReader.GetValue(ordinal) != DBNull.Value)
			{
				return draderexReader.GetValue(ordinal).ToString();
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Walks the open reader row by row. Each row's record id is looked up in the Outlook
		/// folder; a hit is updated, a miss becomes a new contact carrying the marker. Then every
		/// exportable column is written, the attachment refreshed and the item saved. The first
		/// failing row is logged and stops the whole loop through _canceled.
		/// </summary>
		private bool _ExportData(SqlDataReader draderexReader, Dictionary<string, int> exportableFields)
		{

			Items items = null;
			try
			{
				items = _contactsFolder.Items;

				int recordCount = 1;
				while (draderexReader.Read())
				{
					string propertyNameRecordId;
					// IdFieldName picks the contact field holding the marker; any unknown value,
					// including none, falls back to User4, and the second switch below must map
					// names the same way.
					switch (_parameter.IdFieldName)
					{
						case "USER1":
							propertyNameRecordId = "User1";
							break;
						case "USER2":
							propertyNameRecordId = "User2";
							break;
						case "USER3":
							propertyNameRecordId = "User3";
							break;
						case "USER4":
							propertyNameRecordId = "User4";
							break;
						case "REFERREDBY":
							propertyNameRecordId = "ReferredBy";
							break;
						default:
							propertyNameRecordId = "User4";
							break;
					}

					ContactItem cItem = null;

					string draderexCaption = _GetFieldData(draderexReader, "DraderexCaption");
					string recordId = _GetFieldData(draderexReader, "DraderexRecordId");
					string companyName = _GetFieldData(draderexReader, "CompanyName");
					string lastName = _GetFieldData(draderexReader, "LastName");

					try
					{
						// The record id is stored with the prefix "draderexExported:" in the chosen id
						// field; the Find filter must build the same text, or every run creates
						// duplicates instead of updating.
						string searchValue = string.Format("[{0}] = 'draderexExported:{1}'", propertyNameRecordId, recordId);
						cItem = (ContactItem)items.Find(searchValue);

						if (cItem == null)
						{
							cItem = (ContactItem)items.Add(OlItemType.olContactItem);
							string propertyValue = "draderexExported:" + recordId;
							switch (_parameter.IdFieldName)
							{
								case "USER1":
									cItem.User1 = propertyValue;
									break;
								case "USER2":
									cItem.User2 = propertyValue;
									break;
								case "USER3":
									cItem.User3 = propertyValue;
									break;
								case "USER4":
									cItem.User4 = propertyValue;
									break;
								case "REFERREDBY":
									cItem.ReferredBy = propertyValue;
									break;
								default:
									cItem.User4 = propertyValue;
									break;
							}
							// recordCount is the 1-based number of the current row, shown against
							// _totalItemsCount, e.g. row 3 of 120.
							_NotifyStatusChanged(draderexCaption, string.Format("{0}, {1}", companyName, lastName), "Eintrag wird angelegt...", this._totalItemsCount, recordCount);
						}
						else
						{
							_NotifyStatusChanged(draderexCaption, string.Format("{0}, {1}", companyName, lastName), "Eintrag wird aktualisiert...", this._totalItemsCount, recordCount);
						}

						foreach (KeyValuePair<string, int> itemValue in exportableFields)
						{
							string propertyName = itemValue.Key;
							int fieldOrdinal = itemValue.Value;
							string propertyValue = _GetFieldData(draderexReader, propertyName);

							switch (propertyName)
							{
								case "AssistantTelephoneNumber":
								case "Business2TelephoneNumber":
								case "BusinessFaxNumber":
								case "BusinessTelephoneNumber":
								case "CallbackTelephoneNumber":
								case "CarTelephoneNumber":
								case "CompanyMainTelephoneNumber":
								case "HomeTelephoneNumber":
								case "Home2TelephoneNumber":
								case "OtherTelephoneNumber":
								case "RadioTelephoneNumber":
								case "HomeFaxNumber":
								case "ISDNNumber":
								case "MobileTelephoneNumber":
								case "TTYTDDTelephoneNumber":
								case "OtherFaxNumber":
								case "PagerNumber":
								case "TelexNumber":
								case "PrimaryTelephoneNumber":
									// An invalid non-empty number is logged and skipped with
									// continue, so on an updated contact the old Outlook value
									// stays in place; an empty value is still written and clears
									// the field.
									if (!String.IsNullOrEmpty(propertyValue) && !_IsValidPhoneNumber(propertyValue))
									{
										_NotifyProtocolItemAdded(string.Format("Ungültige Nummer ({0})\n\tQuelle:\t{1}\n\tFirma:\t{2}\n\tKontakt:\t{3}\n\tNummer:\t{4}", propertyName, draderexCaption, companyName, lastName, propertyValue));
										continue;
									}
									propertyValue = _PreparePhone(propertyValue);
									break;

								case "Body":
									// Rich-text bodies are turned into plain text through a
									// RichTextBox; if parsing fails the raw RTF text is kept.
									if (propertyValue.StartsWith(@"{\rtf"))
									{
										try
										{
											RichTextBox rtb = new RichTextBox();
											rtb.Rtf = propertyValue;
											propertyValue = rtb.Text;
										}
										catch (Exception) { }
									}
									if (!String.IsNullOrEmpty(propertyValue))
									{
										propertyValue += "\n";
									}
									break;
							}
							// Columns with no case in _SetContactProperty, such as DraderexCaption
							// or DraderexAlias, are passed here and ignored.
							_SetContactProperty(cItem, propertyName, propertyValue); 
						}

						_AddAttachment(draderexReader, exportableFields, cItem);

						cItem.Save();
					}
					catch (Exception ex)
					{
						_HandleError(ex.Message + "\nAufgetreten bei Firma: " + companyName);
						_canceled = true; 
					}
					finally
					{
						if (cItem != null)
							Marshal.ReleaseComObject(cItem);
					}

					if (_canceled)
						break;
					
					recordCount++; 

				}

			}
			finally
			{
				if (items != null)
					Marshal.ReleaseComObject(items);
			}

			return true;

		}

		/// <summary>
		/// Maps a column name to the ContactItem property of the same name; names without a case
		/// are dropped with no message.
		/// </summary>
		private void _SetContactProperty(ContactItem contactItem, string propertyName, string value)
		{
			switch (propertyName)
			{
				case "BillingInformation": contactItem.BillingInformation = value; break;
				case "Body": contactItem.Body = value; break;
				case "Categories": contactItem.Categories = value; break;
				case "Companies": contactItem.Companies = value; break;
				case "Mileage": contactItem.Mileage = value; break;
				case "Subject": contactItem.Subject = value; break;
				case "AssistantName": contactItem.AssistantName = value; break;
				case "AssistantTelephoneNumber": contactItem.AssistantTelephoneNumber = value; break;
				case "Business2TelephoneNumber": contactItem.Business2TelephoneNumber = value; break;
				case "BusinessAddress": contactItem.BusinessAddress = value; break;
				case "BusinessAddressCity": contactItem.BusinessAddressCity = value; break;
				case "BusinessAddressCountry": contactItem.BusinessAddressCountry = value; break;
				case "BusinessAddressPostalCode": contactItem.BusinessAddressPostalCode = value; break;
				case "BusinessAddressPostOfficeBox": contactItem.BusinessAddressPostOfficeBox = value; break;
				case "BusinessAddressState": contactItem.BusinessAddressState = value; break;
				case "BusinessAddressStreet": contactItem.BusinessAddressStreet = value; break;
				case "BusinessFaxNumber": contactItem.BusinessFaxNumber = value; break;
				case "BusinessHomePage": contactItem.BusinessHomePage = value; break;
				case "BusinessTelephoneNumber": contactItem.BusinessTelephoneNumber = value; break;
				case "CallbackTelephoneNumber": contactItem.CallbackTelephoneNumber = value; break;
				case "CarTelephoneNumber": contactItem.CarTelephoneNumber = value; break;
				case "CompanyMainTelephoneNumber": contactItem.CompanyMainTelephoneNumber = value; break;
				case "CompanyName": contactItem.CompanyName = value; break;
				case "ComputerNetworkName": contactItem.ComputerNetworkName = value; break;
				case "CustomerID": contactItem.CustomerID = value; break;
				case "Department": contactItem.Department = value; break;
				case "Email1Address": contactItem.Email1Address = value; break;
				case "Email1AddressType": contactItem.Email1AddressType = value; break;
				case "Email1DisplayName": contactItem.Email1DisplayName = value; break;
				case "Email2Address": contactItem.Email2Address = value; break;
				case "Email2AddressType": contactItem.Email2AddressType = value; break;
				case "Email2DisplayName": contactItem.Email2DisplayName = value; break;
				case "Email3Address": contactItem.Email3Address = value; break;
				case "Email3AddressType": contactItem.Email3AddressType = value; break;
				case "Email3DisplayName": contactItem.Email3DisplayName = value; break;
				case "FileAs": contactItem.FileAs = value; break;
				case "FirstName": contactItem.FirstName = value; break;
				case "FTPSite": contactItem.FTPSite = value; break;
				case "GovernmentIDNumber": contactItem.GovernmentIDNumber = value; break;
				case "Hobby": contactItem.Hobby = value; break;
				case "Home2TelephoneNumber": contactItem.Home2TelephoneNumber = value; break;
				case "HomeAddress": contactItem.HomeAddress = value; break;
				case "HomeAddressCity": contactItem.HomeAddressCity = value; break;
				case "HomeAddressCountry": contactItem.HomeAddressCountry = value; break;
				case "HomeAddressPostalCode": contactItem.HomeAddressPostalCode = value; break;
				case "HomeAddressPostOfficeBox": contactItem.HomeAddressPostOfficeBox = value; break;
				case "HomeAddressState": contactItem.HomeAddressState = value; break;
				case "HomeAddressStreet": contactItem.HomeAddressStreet = value; break;
				case "HomeFaxNumber": contactItem.HomeFaxNumber = value; break;
				case "HomeTelephoneNumber": contactItem.HomeTelephoneNumber = value; break;
				case "Initials": contactItem.Initials = value; break;
				case "InternetFreeBusyAddress": contactItem.InternetFreeBusyAddress = value; break;
				case "ISDNNumber": contactItem.ISDNNumber = value; break;
				case "JobTitle": contactItem.JobTitle = value; break;
				case "Language": contactItem.Language = value; break;
				case "LastName": contactItem.LastName = value; break;
				case "MailingAddress": contactItem.MailingAddress = value; break;
				case "MailingAddressCity": contactItem.MailingAddressCity = value; break;
				case "MailingAddressCountry": contactItem.MailingAddressCountry = value; break;
				case "MailingAddressPostalCode": contactItem.MailingAddressPostalCode = value; break;
				case "MailingAddressPostOfficeBox": contactItem.MailingAddressPostOfficeBox = value; break;
				case "MailingAddressState": contactItem.MailingAddressState = value; break;
				case "MailingAddressStreet": contactItem.MailingAddressStreet = value; break;
				case "ManagerName": contactItem.ManagerName = value; break;
				case "MiddleName": contactItem.MiddleName = value; break;
				case "MobileTelephoneNumber": contactItem.MobileTelephoneNumber = value; break;
				case "NetMeetingAlias": contactItem.NetMeetingAlias = value; break;
				case "NetMeetingServer": contactItem.NetMeetingServer = value; break;
				case "NickName": contactItem.NickName = value; break;
				case "OfficeLocation": contactItem.OfficeLocation = value; break;
				case "OrganizationalIDNumber": contactItem.OrganizationalIDNumber = value; break;
				case "OtherAddress": contactItem.OtherAddress = value; break;
				case "OtherAddressCity": contactItem.OtherAddressCity = value; break;
				case "OtherAddressCountry": contactItem.OtherAddressCountry = value; break;
				case "OtherAddressPostalCode": contactItem.OtherAddressPostalCode = value; break;
				case "OtherAddressPostOfficeBox": contactItem.OtherAddressPostOfficeBox = value; break;
				case "OtherAddressState": contactItem.OtherAddressState = value; break;
				case "OtherAddressStreet": contactItem.OtherAddressStreet = value; break;
				case "OtherFaxNumber": contactItem.OtherFaxNumber = value; break;
				case "OtherTelephoneNumber": contactItem.OtherTelephoneNumber = value; break;
				case "PagerNumber": contactItem.PagerNumber = value; break;
				case "PersonalHomePage": contactItem.PersonalHomePage = value; break;
				case "PrimaryTelephoneNumber": contactItem.PrimaryTelephoneNumber = value; break;
				case "Profession": contactItem.Profession = value; break;
				case "RadioTelephoneNumber": contactItem.RadioTelephoneNumber = value; break;
				case "Spouse": contactItem.Spouse = value; break;
				case "Suffix": contactItem.Suffix = value; break;
				case "TelexNumber": contactItem.TelexNumber = value; break;
				case "Title": contactItem.Title = value; break;
				case "TTYTDDTelephoneNumber": contactItem.TTYTDDTelephoneNumber = value; break;
				case "UserCertificate": contactItem.UserCertificate = value; break;
				case "WebPage": contactItem.WebPage = value; break;
				case "YomiCompanyName": contactItem.YomiCompanyName = value; break;
				case "YomiFirstName": contactItem.YomiFirstName = value; break;
				case "YomiLastName": contactItem.YomiLastName = value; break;
				case "IMAddress": contactItem.IMAddress = value; break;
			}
		}

		/// <summary>
		/// NoPhoneNumberValidation accepts every value; otherwise the pattern at _phoneNumerRegex
		/// decides.
		/// </summary>
		private bool _IsValidPhoneNumber(string number)
		{
			if (_parameter.NoPhoneNumberValidation)
				return true;
			return _phoneNumerRegex.Match(number.Replace(" ", "")).Success;
		}

		/// <summary>
		/// Adds PhonePrefix to numbers not starting with "+", then applies PhoneReplacementChars as
		/// old/new pairs at even/odd indexes. With prefix "+49" and pairs "/", "" the value
		/// "089/1234" becomes "+490891234".
		/// </summary>
		private string _PreparePhone(string phone)
		{
			if (phone.Length > 0)
			{
				if (_config.PhonePrefix != null && !phone.StartsWith("+"))
				{
					phone = _config.PhonePrefix + phone;
				}

				for (int i = 0; i < _config.PhoneReplacementChars.Count; i++)
				{
					phone = phone.Replace((string)_config.PhoneReplacementChars[i], (string)_config.PhoneReplacementChars[++i]);
				}
			}

			return phone;
		}

		/// <summary>
		/// Receives the exportable-field map and rebuilds a link file on the contact. An earlier
		/// attachment with the same file name is removed first, so repeated runs leave one copy. A
		/// failed write or attach is only a warning, while any other failure is logged as an error;
		/// neither stops the row.
		/// </summary>
		private void _AddAttachment(SqlDataReader draderexReader, Dictionary<string, int> availableFields, ContactItem contactItem)
		{
			try
			{
				string systemCaption = "";
				string dictName = "";
				string appName = "";
				string recordId = "";
				string companyName = "";

				if (availableFields.ContainsKey("DraderexCaption"))
					systemCaption = _GetFieldData(draderexReader, "DraderexCaption"); 
				if (availableFields.ContainsKey("DraderexService"))
					dictName = _GetFieldData(draderexReader, "DraderexService");

				if (availableFields.ContainsKey("DraderexAlias"))
					appName = _GetFieldData(draderexReader, "DraderexAlias");
				if (availableFields.ContainsKey("DraderexRecordId"))
				{
					int recordIdOrdinal = draderexReader.GetOrdinal("DraderexRecordId");
					// DraderexRecordId is read as a Guid here, so the view column must be a
					// uniqueidentifier; any other type throws and is reported as an error.
					recordId = draderexReader.GetValue(recordIdOrdinal) == DBNull.Value ? "" : draderexReader.GetGuid(recordIdOrdinal).ToString("D");
				}
				if (availableFields.ContainsKey("CompanyName"))
					companyName = _GetFieldData(draderexReader, "CompanyName");

				// The company name becomes the file name with invalid characters replaced, e.g.
				// "A/B GmbH" gives "A_B GmbH.draderex"; an empty name gives ".draderex".
				string tempFile = _RemoveInvalidCharsFromPathName(companyName) + ".draderex";
				string tempFileFullPath = Path.GetFullPath(Path.Combine(Path.GetTempPath(), tempFile));

				Attachments attachments = contactItem.Attachments;
				// Removes from the highest index down so the remaining indexes stay valid after
				// each Remove.
				for (int i = attachments.Count; i > 0; i--)
				{
					Attachment attachment = attachments[i];
					if (attachment.FileName == tempFile)
						attachments.Remove(i);
				}

				// The link is written only when an application name is configured and DraderexLink
				// is on; otherwise old link attachments are just removed.
				if (!String.IsNullOrEmpty(_config.DraderexApplication) && _config.DraderexLink)
				{
					try
					{
						using (StreamWriter sw = new StreamWriter(tempFileFullPath, false, Encoding.Unicode))
						{
							sw.WriteLine("<?xml version=\"1.0\" encoding=\"unicode\" ?>");
							sw.WriteLine("<DRADEREXLink><amslink>");
							sw.WriteLine("\t\t<system>{0}</system>", _config.DraderexApplication);
							sw.WriteLine("\t\t<client>{0}</client>", _config.DraderexMandant);
							// The address joins service and alias and filters on the record id,
							// with %20 for spaces and %27 for quotes, e.g.
							// "svc.alias?filter=recordid%20in%20(%27<guid>%27)".
							sw.WriteLine("\t\t<address>{0}.{1}?filter=recordid%20in%20(%27{2}%27)</address>", dictName, appName, recordId);
							sw.WriteLine("\t\t<caption>{0}</caption>", systemCaption);
							sw.WriteLine("\t\t<description>Links to the original data set within DRADEREX and shows up additional information.</description>");
							sw.WriteLine("</amslink></DRADEREXLink>");
							sw.Flush();
							sw.Close();
						}
						// The file is attached by value and deleted right after, so only the copy
						// inside the contact remains.
						contactItem.Attachments.Add(tempFileFullPath, OlAttachmentType.olByValue, 1, companyName);
						File.Delete(tempFileFullPath);
					}
					catch (Exception ex)
					{
						_HandleWarning(string.Format("draderex-Link could not be attached to Outlook-Contact for '{0}': {1} - This is a warning not an error.", companyName, ex.ToString()));
					}
				}
			}
			catch (Exception ex)
			{
				_HandleError(ex.ToString()); 
				return;
			}
		}

		/// <summary>
		/// Replaces each invalid path and file-name character with '_', so the result can be used
		/// as a file name inside the temp folder.
		/// </summary>
		private string _RemoveInvalidCharsFromPathName(string pathName)
		{
			char[] charArray = Path.GetInvalidPathChars();
			foreach (char ch in charArray)
				pathName = pathName.Replace(ch, '_');

			charArray = Path.GetInvalidFileNameChars();
			foreach (char ch in charArray)
				pathName = pathName.Replace(ch, '_');

			return pathName;
		}

		/// <summary>
		/// Shows the Outlook folder picker until a folder whose default item type is contact is
		/// chosen; closing the picker or choosing Cancel in the message box returns false. The
		/// chosen folder replaces any earlier one, and its EntryID is saved to the configuration so
		/// later runs, including batch runs, find it in Prepare.
		/// </summary>
		private bool _SelectOutlookContactsFolder()
		{
			MAPIFolder pickedFolder = null;
			do
			{
				pickedFolder = _outlookNs.PickFolder();
				if (pickedFolder == null) return false;

				if (pickedFolder.DefaultItemType != OlItemType.olContactItem)
				{
					Marshal.ReleaseComObject(pickedFolder);
					pickedFolder = null;
					if (MessageBox.Show("Der gewählte Outlook-Ordner muss vom Typ Kontakt-Order sein!", "draderex.ContactsToOutlook", MessageBoxButtons.RetryCancel, MessageBoxIcon.Information) == DialogResult.Cancel)
						return false;
				}
			} while (pickedFolder == null);

			if (_contactsFolder != null)
			{
				Marshal.ReleaseComObject(_contactsFolder);
				_contactsFolder = null; 
			}
			_contactsFolder = pickedFolder;
			_config.OutlookEntryId = pickedFolder.EntryID;
			_config.SaveConfig();
			return true;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Calls Stop, so disposing gives up Outlook objects and the database connection the same
		/// way as an explicit Stop.
		/// </summary>
		public void Dispose()
		{
			this.Stop(); 
		}

		#endregion
	}
}
