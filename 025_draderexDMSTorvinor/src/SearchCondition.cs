/*
 * Builds one search filter from a three-element list of key, numeric comparator code and value,
 * and maps the code to a LINQ ExpressionType.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace draderex.DMS.Torvinor
{
	public class SearchCondition
	{
		/// <summary>
		/// These numbers are the codes expected in the list's second element.
		/// </summary>
		public enum ComparatorType
		{
			Unknown = 0,
			Equal = 1,
			GreaterOrEqual = 2,
			Greater = 3,
			LessOrEqual = 4,
			Less = 5,
			UnEqual = 6
		}

		public String Key { get; set; }

		public String Value { get; set; }

		public ExpressionType Comparator { get; set; }

		public SearchCondition()
		{
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
		public SearchCondition(List<Object> listCondition)
		{
			// Kept when the code does not parse as an integer.
			SearchCondition.ComparatorType comparator = SearchCondition.ComparatorType.Equal;

			// List empty?
			if (listCondition == null)
			{
				throw new ArgumentNullException("listCondition");
			}
			// List fill
			else if (listCondition.Count == 3)
			{
				// Use right values
				Key = listCondition[0] as String;
				// The as casts leave Key or Value null when that element is not a string.
				Value = listCondition[2] as String;
				Int32 comparatorType;
				// Parses the element's text, so both a boxed int 3 and the string "3" give
				// Greater; a null element throws NullReferenceException.
				if (Int32.TryParse(listCondition[1].ToString(), out comparatorType))
				{
					comparator = (SearchCondition.ComparatorType)comparatorType;
				}
				// Switch
				switch (comparator)
				{
					case SearchCondition.ComparatorType.GreaterOrEqual:
						Comparator = ExpressionType.GreaterThanOrEqual;
						break;
					case SearchCondition.ComparatorType.Greater:
						Comparator = ExpressionType.GreaterThan;
						break;
					case SearchCondition.ComparatorType.LessOrEqual:
						Comparator = ExpressionType.LessThanOrEqual;
						break;
					case SearchCondition.ComparatorType.Less:
						Comparator = ExpressionType.LessThan;
						break;
					case SearchCondition.ComparatorType.UnEqual:
						Comparator = ExpressionType.NotEqual;
						break;
					case SearchCondition.ComparatorType.Equal:
					case SearchCondition.ComparatorType.Unknown:
					// Codes outside 1 to 6, such as 0 or 9, fall back to Equal.
					default:
						Comparator = ExpressionType.Equal;
						break;
				}
			}
			// Wrong list
			else
			{
				// Any element count other than three is rejected.
				throw new ArgumentOutOfRangeException("listCondition");
			}
		}
	}
}
