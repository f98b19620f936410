/*
 * Wraps a document Guid and converts implicitly between it and its string form, mapping null or
 * empty text to no id.
 */
using System;

namespace draderex.DMS.Torvinor
{
	public class ForeignId
	{
		public System.Guid TorvinorGuid { get; set; }

		public ForeignId()
		{
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "guid")]
		public ForeignId(System.Guid TorvinorGuid)
		{
			this.TorvinorGuid = TorvinorGuid;
		}

		public ForeignId(String foreignId)
		{
			// Null or empty text leaves TorvinorGuid at Guid.Empty instead of throwing; any other
			// text that is not a valid Guid makes the Guid constructor throw FormatException.
			if (!String.IsNullOrEmpty(foreignId))
			{
				TorvinorGuid = new Guid(foreignId);
			}
		}

		/// <summary>
		/// Transforms objects
		/// </summary>
		/// <param name="foreignId"></param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
		public static implicit operator String(ForeignId foreignId)
		{
			if (foreignId == null)
			{
				return null;
			}
			// Format "B" writes the Guid in braces with hyphens, a form that new Guid(String)
			// accepts back.
			return foreignId.TorvinorGuid.ToString("B");
		}

		/// <summary>
		/// Transforms objects
		/// </summary>
		/// <param name="foreignId"></param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
		public static implicit operator ForeignId(String foreignId)
		{
			if (String.IsNullOrEmpty(foreignId))
			{
				return null;
			}
			return new ForeignId(foreignId);
		}
	}
}
