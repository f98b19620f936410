using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace draderex.DMS.Torvinor
{
	/// <summary>
	/// Dictionary-Ergänzung um Eigenschaft "DocumentType"
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class Metadata : System.Collections.Generic.Dictionary<String, String>
	{
		public Metadata()
		{

		}

		public Metadata(Dictionary<String, String> dictionary)
			: base(dictionary)
		{

		}

		/// <summary>
		/// Each value is converted with ToString, so a null value throws NullReferenceException.
		/// </summary>
		public Metadata(Dictionary<String, Object> dictionary)
			: base(dictionary.ToDictionary(i => i.Key, i => i.Value.ToString()))
		{
		}

		/// <summary>
		/// Implementiert casting
		/// </summary>
		/// <param name="metadata"></param>
		/// <returns></returns>
		public static implicit operator Dictionary<String, Object>(Metadata metadata)
		{
			return metadata.ToDictionary(i => i.Key, i => (Object)i.Value);
		}

		/// <summary>
		/// Dokumenttyp
		/// </summary>
		public String DocumentType
		{
			get
			{
				// Key missing
				if (!ContainsKey("torvinorDoctype"))
				{
					// Empty string rather than null when no doc class was stored, for example for
					// metadata built from a caller's dictionary.
					return "";
				}

				// Use dict
				return this["torvinorDoctype"];
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public void FromDoc(draderex.DMS.Torvinor.Lanletro.ResponseDocument doc)
		{
			Connector.PrintDebugInformation("draderex.DMS.Torvinor.FromDoc() Start");

			// Doc empty?
			if (doc == null)
			{
				throw new ArgumentNullException("doc");
			}

			// Dict fill
			foreach (draderex.DMS.Torvinor.Lanletro.ResponseDocumentField field in doc.FieldList)
			{
				// Add throws on a duplicate key, so FromDoc needs an empty instance and a response
				// that repeats no field ID.
				Add(field.ID, field.Value);
			}

			// Only the first item's original file name is used; GetFileName strips any directory
			// and GetExtension keeps the dot, so "C:\scan\a.pdf" gives "a.pdf" and ".pdf".
			if (doc.ItemList.Length > 0)
			{
				Add("torvinorFileName", Path.GetFileName(doc.ItemList[0].OriginalFileName));
				Add("torvinorFileExtension", Path.GetExtension(doc.ItemList[0].OriginalFileName));
			}
			// Added after the service fields; a service field with any of these torvinor* names
			// would make Add throw.
			Add("torvinorDocumentID", doc.ID);
			Add("torvinorDoctype", doc.DocClassID);
			Add("torvinorInfoRow", doc.InfoRow);
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public void ToDoc(draderex.DMS.Torvinor.Lanletro.RequestDocument doc, draderex.DMS.Torvinor.Lanletro.ScanviewWebserviceClient client, ref draderex.DMS.Torvinor.Lanletro.LoginData loginData)
		{
			Connector.PrintDebugInformation("draderex.DMS.Torvinor.ToDoc() Start");

			// Doc empty?
			if (doc == null)
			{
				throw new ArgumentNullException("doc");
			}

			// Dict fill for all known Fields
			draderex.DMS.Torvinor.Lanletro.ResponseField[] responseFields = client.GetDocClassFields(ref loginData, doc.DocClassID, true, null, null);
			List<draderex.DMS.Torvinor.Lanletro.RequestField> requestFields = new List<draderex.DMS.Torvinor.Lanletro.RequestField>();
			foreach (draderex.DMS.Torvinor.Lanletro.ResponseField responseField in responseFields)
			{
				draderex.DMS.Torvinor.Lanletro.RequestField requestField = new draderex.DMS.Torvinor.Lanletro.RequestField();
				// Only keys that are fields of the document's class are sent, so the torvinor
				// helper keys and unknown keys are dropped, and class fields missing here are left
				// out.
				if (ContainsKey(responseField.ID))
				{
					requestField.Value = this[responseField.ID];
					requestField.ID = responseField.ID;
					requestFields.Add(requestField);
				}
			}

			// Dict copy
			draderex.DMS.Torvinor.Lanletro.RequestField[] fields = requestFields.ToArray();
			// Replaces any field list already set on doc.
			doc.FieldList = fields;
		}
	}
}
