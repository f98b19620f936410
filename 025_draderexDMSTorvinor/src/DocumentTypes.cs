/*
 * Holds document types as a string-to-string map sorted by key, and converts to and from the
 * object-valued dictionaries that the serializer works with.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace draderex.DMS.Torvinor
{
	/// <summary>
	/// Liefert die verfuegbaren Bestandsarten.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class DocumentTypes : SortedDictionary<String, String>
	{
		public DocumentTypes()
		{

		}

		public DocumentTypes(Dictionary<String, String> dictionary)
			: base(dictionary)
		{
		}

		/// <summary>
		/// Each value is turned into text with ToString, so a null value throws; duplicate keys
		/// cannot arise because the source is already a dictionary.
		/// </summary>
		public DocumentTypes(Dictionary<String, Object> dictionary)
			: base(dictionary.ToDictionary(i => i.Key, i => i.Value.ToString()))
		{
		}

		/// <summary>
		/// Transforms dictionary
		/// </summary>
		/// <param name="documentTypes"></param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
		public static implicit operator Dictionary<String, Object>(DocumentTypes documentTypes)
		{
			// Values are boxed as Object unchanged; a null DocumentTypes makes ToDictionary throw.
			return documentTypes.ToDictionary(i => i.Key, i => (Object)i.Value);
		}
	}
}
