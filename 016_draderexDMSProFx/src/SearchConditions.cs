/*
 * Holds a list of search conditions and applies them to a query. Ordinary entries become filter
 * conditions on an IQueryTreeBuilder. Entries keyed "draderexOrderBy" instead carry a
 * comma-separated column list, which GetSortOrder turns into sorting keys. Both paths resolve a
 * key to a field schema through GetFieldSchemaByName, which reads a trailing "[v]" as the Value
 * qualifier, matching the keys Metadata builds. A key that cannot be resolved throws
 * ArgumentOutOfRangeException rather than being ignored.
 */
using Procad.ProfileNT.DomainModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace draderex.DMS.ProFx
{
    /// <summary>
    /// Defines the <see cref="SearchConditions" />
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SearchConditions : List<SearchCondition>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchConditions"/> class.
        /// </summary>
        public SearchConditions()
        { }

        /// <summary>
        /// The TryGetValue
        /// </summary>
        /// <param name="key">The key<see cref="string"/></param>
        /// <param name="searchCondition">The searchCondition<see cref="SearchCondition?"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool TryGetValue(string key, out SearchCondition? searchCondition)
        {
            // With duplicate keys, the first condition in list order wins; a missing key returns
            // false and sets the out value to null.
            searchCondition = this.Where(c => c.Key == key).FirstOrDefault();
            return (searchCondition != null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchConditions"/> class.
        /// </summary>
        /// <param name="listConditions">The listConditions<see cref="IList{object}"/></param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public SearchConditions(List<object> listConditions)
        {
            if (listConditions == null)
                throw new ArgumentNullException(nameof(listConditions));

            // Each element must itself be a List<object>, or the cast throws InvalidCastException,
            // and SearchCondition rejects lengths other than three. For example, [["Title", 1,
            // "A"]] yields one Equal condition.
            foreach(List<object> array in listConditions)
            {
                Add(new SearchCondition(array));
            }
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Gets the FieldSchemaByName
        /// </summary>
        /// <param name="fieldName">The fieldName<see cref="string"/></param>
        /// <param name="schemas">The schemas<see cref="IList{IClassSchema}"/></param>
        /// <returns>The <see cref="IFieldSchema"/></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected IFieldSchema? GetFieldSchemaByName(string fieldName, List<IClassSchema> schemas)
        {
            if (String.IsNullOrEmpty(fieldName))
                throw new ArgumentNullException(nameof(fieldName));

            if (schemas == null)
                throw new ArgumentNullException(nameof(schemas));

            IFieldSchema? fieldSchema = null;

            foreach (IClassSchema classSchema in schemas)
            {
                QualifierType qualifier = QualifierType.None;
                string localFieldName = fieldName;

                // A name longer than three characters that ends in "[v]" selects the Value
                // qualifier, so "Title[v]" looks for local name Title with QualifierType.Value.
                // The bare name "[v]", or any other name, looks for QualifierType.None.
                if (fieldName.Length > 3 && fieldName.Substring(fieldName.Length - 3) == "[v]")
                {
                    qualifier = QualifierType.Value;
                    localFieldName = fieldName.Substring(0, fieldName.Length - 3);
                }
                // Schemas are searched in list order, and the first class schema holding a
                // matching field wins; null is returned when none matches.
                fieldSchema = classSchema.FieldSchemata().FirstOrDefault(n => n.FieldName != null && n.FieldName.LocalFieldName == localFieldName && n.FieldName.Qualifier == qualifier);
                if (fieldSchema != null)
                {
                    break;
                }
            }//foreach

            return fieldSchema;
        }//GetFieldSchemaByName

        /// <summary>
        /// Sets the SearchConditionsToBuilder
        /// </summary>
        /// <param name="builder">The builder<see cref="IQueryTreeBuilder"/></param>
        /// <param name="schemas">The schemas<see cref="IList{IClassSchema}"/></param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public void SetSearchConditionsToBuilder(IQueryTreeBuilder builder, List<IClassSchema> schemas)
        {
            if (builder == null)
                throw new ArgumentNullException(nameof(builder));

            if (schemas == null)
                throw new ArgumentNullException(nameof(schemas));

            // The "draderexOrderBy" entry holds sort columns and is handled by GetSortOrder
            // instead.
            foreach (SearchCondition condition in this.Where(c => c.Key != "draderexOrderBy"))
            {
                // A condition with an empty key or value adds no filter, so it neither restricts
                // the query nor throws.
                if (!String.IsNullOrEmpty(condition.Key) && !String.IsNullOrEmpty(condition.Value))
                {
                    IFieldSchema? fieldSchema = GetFieldSchemaByName(condition.Key, schemas);
                    if (fieldSchema != null)
                    {
                        Connector.PrintDebugInformation("draderex.DMS.ProFx.AddFilterCondition(" + fieldSchema.FieldName + " " + condition.Comparator.ToString() + " " + condition.Value + ")");
                        // The field's full QName from the schema is passed rather than the key
                        // text, together with the ExpressionType chosen when the condition was
                        // built.
                        builder.AddFilterCondition(fieldSchema.FieldName, condition.Comparator, condition.Value);
                    }
                    else
                    {
                        // An unknown field aborts the call, and any filters added before it remain
                        // on the builder.
                        throw new ArgumentOutOfRangeException("Field " + condition.Key + " not found!");
                    }
                }
            }
        }

        /// <summary>
        /// Gets the SortOrder
        /// </summary>
        /// <param name="schemas">The schemas<see cref="IList{IClassSchema}"/></param>
        /// <returns>The <see cref="IList{ISortingKey}"/></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public List<ISortingKey> GetSortOrder(List<IClassSchema> schemas)
        {
            if (schemas == null)
                throw new ArgumentNullException(nameof(schemas));

            List<ISortingKey> sortingKeys = new List<ISortingKey>();

            // Every draderexOrderBy entry contributes in list order, so keys from a later entry
            // are appended after those of an earlier one.
            foreach (SearchCondition condition in this.Where(c => c.Key == "draderexOrderBy"))
            {
                foreach (string columnName in condition.Value.Split(','))
                {
                    string trimColumnName = columnName.Trim();
                    SortOrderType type = SortOrderType.Ascending;
                    // The direction suffix is matched case-insensitively on the untrimmed item.
                    // For example, "Name desc, Id" gives Name descending, then Id ascending,
                    // because " Id" has no suffix.
                    if (columnName.Length > 5 && columnName.Substring(columnName.Length - 5, 5).ToUpper() == " DESC")
                    {
                        trimColumnName = trimColumnName.Substring(0, trimColumnName.Length - 5).Trim();
                        type = SortOrderType.Descending;
                    }
                    // An item ending in " ASC" is stripped in the same way; an item with no suffix
                    // keeps the Ascending direction.
                    if (columnName.Length > 4 && columnName.Substring(columnName.Length - 4, 4).ToUpper() == " ASC")
                    {
                        trimColumnName = trimColumnName.Substring(0, trimColumnName.Length - 4).Trim();
                        type = SortOrderType.Ascending;
                    }

                    // An empty item, such as one left by a trailing comma, makes
                    // GetFieldSchemaByName throw ArgumentNullException.
                    IFieldSchema? fieldSchema = GetFieldSchemaByName(trimColumnName, schemas);
                    if (fieldSchema != null)
                    {
                        sortingKeys.Add(new SortingKey(fieldSchema.FieldName, type));
                    }
                    else
                    {
                        // Any sort column that resolves to no field throws, so no partial key list
                        // is ever returned.
                        throw new ArgumentOutOfRangeException(nameof(condition), "OrderBy Field " + trimColumnName + " not found!");
                    }
                }
            }

            return sortingKeys;
        }

        #endregion Methods
    }
}
