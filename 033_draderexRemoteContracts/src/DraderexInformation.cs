/*
 * Settable data holder for a record's document information: tenant, client, table, referenced
 * record and document IDs, text, link type, profile data and a string dictionary.
 */
using System;
using System.Collections.Generic;

namespace draderex.Remote.Contracts
{
	public class DraderexInformation
	{
		/// <summary>
		/// Nullable, unlike the link class's tenant number, so that Empty can carry no tenant.
		/// </summary>
		public Int16? TenantNumber { get; set; }
		public string ClientName { get; set; }
		public string TableName { get; set; }
		public string Struktur { get; set; }
		public Guid Ref_RecID { get; set; }
		public string Ref_Description { get; set; }
		public string Text { get; set; }
		public string DocLinkType { get; set; }
		public Guid DocumentID { get; set; }
		public Dictionary<string, string> DraderexDictionary { get; set; }
		public string ProfileData { get; set; }

		/// <summary>
		/// Shared default instance: strings are empty, IDs Guid.Empty, tenant null, and the
		/// dictionary is an empty one rather than null.
		/// </summary>
		public static readonly DraderexInformation Empty = new DraderexInformation
		{
			TenantNumber = null,
			ClientName = String.Empty,
			TableName = String.Empty,
			Struktur = String.Empty,
			Ref_RecID = Guid.Empty,
			Ref_Description = String.Empty,
			Text = String.Empty,
			DocLinkType = String.Empty,
			DocumentID = Guid.Empty,
			DraderexDictionary = new Dictionary<string, string>(),
			ProfileData = String.Empty
		};
	}
}
