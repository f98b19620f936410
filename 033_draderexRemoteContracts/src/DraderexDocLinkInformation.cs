/*
 * Settable data holder for one document link: description, file path, profile, link type,
 * structure, referenced record and document IDs, table and tenant.
 */
using System;

namespace draderex.Remote.Contracts
{
	public class DraderexDocLinkInformation
	{
		public string Description { get; set; }
		public string FilePath { get; set; }
		public string ProfileID { get; set; }
        public string DocLinkType { get; set; }
		public string Struktur { get; set; }
		public Guid Ref_RecID { get; set; }
		public Guid Ref_DocID { get; set; }
		public string TableName { get; set; }
		public Int16 TenantNumber { get; set; }
	}
}
