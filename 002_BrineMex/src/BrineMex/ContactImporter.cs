/*
 * Declares the contact fields that can be exported and the delegate types used to report progress,
 * protocol entries and the end of an export. The enum numbers its members from 0 in the order they
 * are written.
 */
using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace BrineMex
{
	#region constants

	#region MAPI

	/// <summary>
	/// Only the first member has an explicit value; each later one is one higher than the one
	/// before. For example, Body is 1 and Subject is 5. Inserting or moving a member therefore
	/// changes the number of every member after it.
	/// </summary>
	internal enum ExportableOutlookProperty
	{
		BillingInformation = 0,
		Body,
		Categories,
		Companies,
		Mileage,
		Subject,
		AssistantName,
		AssistantTelephoneNumber,
		Business2TelephoneNumber,
		BusinessAddress,
		BusinessAddressCity,
		BusinessAddressCountry,
		BusinessAddressPostalCode,
		BusinessAddressPostOfficeBox,
		BusinessAddressState,
		BusinessAddressStreet,
		BusinessFaxNumber,
		BusinessHomePage,
		BusinessTelephoneNumber,
		CallbackTelephoneNumber,
		CarTelephoneNumber,
		CompanyMainTelephoneNumber,
		CompanyName,
		ComputerNetworkName,
		CustomerID,
		Department,
		Email1Address,
		Email1AddressType,
		Email1DisplayName,
		Email2Address,
		Email2AddressType,
		Email2DisplayName,
		Email3Address,
		Email3AddressType,
		Email3DisplayName,
		FileAs,
		FirstName,
		FTPSite,
		GovernmentIDNumber,
		Hobby,
		Home2TelephoneNumber,
		HomeAddress,
		HomeAddressCity,
		HomeAddressCountry,
		HomeAddressPostalCode,
		HomeAddressPostOfficeBox,
		HomeAddressState,
		HomeAddressStreet,
		HomeFaxNumber,
		HomeTelephoneNumber,
		Initials,
		InternetFreeBusyAddress,
		ISDNNumber,
		JobTitle,
		Language,
		LastName,
		MailingAddress,
		MailingAddressCity,
		MailingAddressCountry,
		MailingAddressPostalCode,
		MailingAddressPostOfficeBox,
		MailingAddressState,
		MailingAddressStreet,
		ManagerName,
		MiddleName,
		MobileTelephoneNumber,
		NetMeetingAlias,
		NetMeetingServer,
		NickName,
		OfficeLocation,
		OrganizationalIDNumber,
		OtherAddress,
		OtherAddressCity,
		OtherAddressCountry,
		OtherAddressPostalCode,
		OtherAddressPostOfficeBox,
		OtherAddressState,
		OtherAddressStreet,
		OtherFaxNumber,
		OtherTelephoneNumber,
		PagerNumber,
		PersonalHomePage,
		PrimaryTelephoneNumber,
		Profession,
		RadioTelephoneNumber,
		Spouse,
		Suffix,
		TelexNumber,
		Title,
		TTYTDDTelephoneNumber,
		UserCertificate,
		WebPage,
		YomiCompanyName,
		YomiFirstName,
		YomiLastName,
		IMAddress
	};

	#endregion

  #endregion
  #region Klassen und Delegates
  /// <summary>
  /// Both counts let a listener show progress; for example, totalItemsCount 200 with
  /// finishedItemsCount 50 means a quarter is done.
  /// </summary>
  public delegate void StatusChangedDelegate(string source, string item, string status, int totalItemsCount, int finishedItemsCount);

	/// <summary>
	/// Receives one text line for the export protocol.
	/// </summary>
	public delegate void ProtocolItemAddedDelegate(String protocolItem);	
	
	/// <summary>
	/// Carries no data; it only signals that the export has ended.
	/// </summary>
	public delegate void ExportFinishedDelegate();

	#endregion
}
