/*
 * Holds a list of search filters built from a deserialized list of condition lists, with lookup by
 * field key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace draderex.DMS.Torvinor
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class SearchConditions : List<SearchCondition>
	{
		public bool TryGetValue(String key, out SearchCondition searchCondition)
		{
			// Returns the first condition with that key, so later duplicates are never found; a
			// missing key gives null and false.
			searchCondition = this.FirstOrDefault(c => c.Key == key);
			return searchCondition != null;
		}

		public SearchConditions()
		{
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
		public SearchConditions(List<Object> listConditions)
		{
			// List empty?
			if (listConditions == null)
			{
				throw new ArgumentNullException("listConditions");
			}
			// List fill
			foreach (List<Object> condition in listConditions)
			{
				Add(new SearchCondition(condition));
			}
		}
	}
}
