/*
 * Turns a three-item list of key, comparator code and value into one filter condition. Its
 * Comparator is an ExpressionType, which SearchConditions hands to a query builder together with
 * the field and value.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace draderex.DMS.ProFx
{
    public class SearchCondition
    {
        #region Enums

        /// <summary>
        /// Integer codes that may appear in the middle item of the list; the constructor maps each
        /// one to an ExpressionType.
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
        }//ComparatorType

        #endregion Enums

        #region Properties

        /// <summary>
        /// Gets or sets the _key
        /// </summary>
        public string? Key { get; set; }

        /// <summary>
        /// Gets or sets the _value
        /// </summary>
        public string? Value { get; set; }

        /// <summary>
        /// Gets or sets the Comparison
        /// Defines comparator to compare key with value
        /// </summary>
        public ExpressionType Comparator { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchCondition"/> class.
        /// </summary>
        public SearchCondition()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchCondition"/> class.
        /// </summary>
        /// <param name="listCondition">The listCondition<see cref="IList{object}"/></param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public SearchCondition(List<object> listCondition)
        {
            if (listCondition == null)
                throw new ArgumentNullException(nameof(listCondition));

            if (listCondition.Count == 3)
            {
                ComparatorType criteria = ComparatorType.Equal;
                // Key and value are read with "as", so an item that is not a string leaves the
                // property null, and filter building then skips the condition.
                Key = listCondition[0] as string;
                Value = listCondition[2] as string;

                // The code is taken from the item's text, so both 3 and "3" select Greater. Text
                // that is not an integer keeps Equal, and a null item throws
                // NullReferenceException.
                if (Int32.TryParse(listCondition[1].ToString(), out int number))
                {
                    criteria = (ComparatorType)number;
                }

                switch (criteria)
                {
                    case ComparatorType.Equal:
                        Comparator = ExpressionType.Equal;
                        break;

                    case ComparatorType.GreaterOrEqual:
                        Comparator = ExpressionType.GreaterThanOrEqual;
                        break;

                    case ComparatorType.Greater:
                        Comparator = ExpressionType.GreaterThan;
                        break;

                    case ComparatorType.LessOrEqual:
                        Comparator = ExpressionType.LessThanOrEqual;
                        break;

                    case ComparatorType.Less:
                        Comparator = ExpressionType.LessThan;
                        break;

                    case ComparatorType.UnEqual:
                        Comparator = ExpressionType.NotEqual;
                        break;

                    // Codes without a case of their own, such as 0 (Unknown) or 9, also map to
                    // Equal.
                    default:
                        Comparator = ExpressionType.Equal;
                        break;
                }
            }
            else
            {
                // Any other item count, including an empty list, is rejected here.
                throw new ArgumentOutOfRangeException(nameof(listCondition));
            }
        }//SearchCondition()

        #endregion Constructors
    }//SearchCondition
}
