/*
 * Turns a list-based query into M-Files API search conditions. Each three-item inner list becomes
 * a SearchCondition holding key, comparator and value text. ToMFilesAPISearchConditions then
 * appends two fixed conditions (not deleted, document object type) to the caller's collection,
 * followed by one condition per entry. It treats the keys "orderby", "*" and "**" specially and
 * reads every other key as a numeric property ID. Values are typed through
 * Metadata.TryStringToTypedValue in search mode. An "orderby" entry produces a PropertyComparer
 * through the out parameter instead of a condition.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace draderex.DMS.MFiles
{
    public class SearchCondition
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public MFilesAPI.MFConditionType Comparator { get; set; }

        /// <summary>
        /// These are the numeric codes accepted in the second list position. The constructor maps
        /// each one to an MFConditionType, and Unknown or any other number falls back to Equal.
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

        public SearchCondition()
        {
        }

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public SearchCondition(List<object> listCondition)
        {
            if (listCondition == null)
                throw new ArgumentNullException(nameof(listCondition));
            if (listCondition.Count == 3)
            {
                ComparatorType intComparator = ComparatorType.Equal;
                Key = listCondition[0] as string;
                Value = listCondition[2] as string;

                if (int.TryParse(listCondition[1].ToString(), out int i))
                    intComparator = (ComparatorType)i;

                switch (intComparator)
                {
                    case ComparatorType.Equal:
                        Comparator = MFilesAPI.MFConditionType.MFConditionTypeEqual;
                        break;
                    case ComparatorType.GreaterOrEqual:
                        Comparator = MFilesAPI.MFConditionType.MFConditionTypeGreaterThanOrEqual;
                        break;
                    case ComparatorType.Greater:
                        Comparator = MFilesAPI.MFConditionType.MFConditionTypeGreaterThan;
                        break;
                    case ComparatorType.LessOrEqual:
                        Comparator = MFilesAPI.MFConditionType.MFConditionTypeLessThanOrEqual;
                        break;
                    case ComparatorType.Less:
                        Comparator = MFilesAPI.MFConditionType.MFConditionTypeLessThan;
                        break;
                    case ComparatorType.UnEqual:
                        Comparator = MFilesAPI.MFConditionType.MFConditionTypeNotEqual;
                        break;
                    default:
                        Comparator = MFilesAPI.MFConditionType.MFConditionTypeEqual;
                        break;
                }
            }
            else
                throw new ArgumentOutOfRangeException(nameof(listCondition));
        }
    }

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SearchConditions : List<SearchCondition>
    {
        /// <summary>
        /// These are the base flags for full-text conditions; a "**" key adds file-data search on
        /// top of them.
        /// </summary>
        private const MFilesAPI.MFFullTextSearchFlags DefaultFullTextSearchFlags = (MFilesAPI.MFFullTextSearchFlags)0x10020004;

        public SearchConditions()
        {
        }

        /// <summary>
        /// Returns the first condition whose key equals the given key exactly, case-sensitive;
        /// later entries with the same key are never reached.
        /// </summary>
        public bool TryGetValue(string key, out SearchCondition searchCondition)
        {
            searchCondition = this.FirstOrDefault(c => c.Key == key);
            return (searchCondition != null);
        }


        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public SearchConditions(List<object> listConditions)
        {
            if (listConditions == null)
                throw new ArgumentNullException(nameof(listConditions));
            foreach (List<object> listCondition in listConditions)
                Add(new SearchCondition(listCondition));
        }

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public bool ToMFilesAPISearchConditions(MFilesAPI.Vault vault, MFilesAPI.SearchConditions mfilesAPISearchConditions, out PropertyComparer propertyComparer)
        {
            bool retValue = true;
            propertyComparer = null;

            if (mfilesAPISearchConditions == null)
                throw new ArgumentNullException(nameof(mfilesAPISearchConditions));

            // These two conditions are always added first, so even an empty list searches only
            // documents that aren't deleted.
            MFilesAPI.SearchCondition searchCondition1 = new MFilesAPI.SearchCondition { ConditionType = MFilesAPI.MFConditionType.MFConditionTypeEqual };
            searchCondition1.Expression.SetStatusValueExpression(MFilesAPI.MFStatusType.MFStatusTypeDeleted, null);
            searchCondition1.TypedValue.SetValue(MFilesAPI.MFDataType.MFDatatypeBoolean, false);
            mfilesAPISearchConditions.Add(-1, searchCondition1);

            MFilesAPI.SearchCondition searchCondition2 = new MFilesAPI.SearchCondition { ConditionType = MFilesAPI.MFConditionType.MFConditionTypeEqual };
            searchCondition2.Expression.SetStatusValueExpression(MFilesAPI.MFStatusType.MFStatusTypeObjectTypeID, null);
            searchCondition2.TypedValue.SetValue(MFilesAPI.MFDataType.MFDatatypeLookup, (int)MFilesAPI.MFBuiltInObjectType.MFBuiltInObjectTypeDocument);
            mfilesAPISearchConditions.Add(-1, searchCondition2);

            foreach (SearchCondition field in this)
            {
                if (string.IsNullOrEmpty(field.Key))
                    throw new ArgumentOutOfRangeException("field.Key is empty!");

                // The key is matched case-insensitively. The value is a property ID with an
                // optional " ASC" or " DESC" suffix, so "1020 desc" means property 1020,
                // descending. The stripped value is written back into the entry, and if there are
                // several orderby entries the last one wins.
                if (field.Key.ToLower() == "orderby")
                {
                    SortOrderType sortOrderType = SortOrderType.SortOrderAscending;
                    if (field.Value.Length > 5 && field.Value.Substring(field.Value.Length - 5, 5).ToUpper() == " DESC")
                    {
                        field.Value = field.Value.Substring(0, field.Value.Length - 5).Trim();
                        sortOrderType = SortOrderType.SortOrderDescending;
                    }
                    if (field.Value.Length > 4 && field.Value.Substring(field.Value.Length - 4, 4).ToUpper() == " ASC")
                    {
                        field.Value = field.Value.Substring(0, field.Value.Length - 4).Trim();
                        sortOrderType = SortOrderType.SortOrderAscending;
                    }

                    if (!int.TryParse(field.Value, out int propertyId) || propertyId == -1)
                        throw new ArgumentOutOfRangeException("Property " + field.Value + " not found!");

                    propertyComparer = new PropertyComparer(vault, propertyId, sortOrderType);
                }
                else if (field.Key == "*" || field.Key == "**")
                {
                    // "*" searches any field for the text, and "**" also looks into file contents.
                    if (string.IsNullOrEmpty(field.Value))
                        throw new ArgumentOutOfRangeException("field.Value is empty!");
                    MFilesAPI.SearchCondition searchCondition = new MFilesAPI.SearchCondition { ConditionType = MFilesAPI.MFConditionType.MFConditionTypeContains };
                    MFilesAPI.MFFullTextSearchFlags flags = DefaultFullTextSearchFlags;
                    if (field.Key == "**")
                        flags = flags | MFilesAPI.MFFullTextSearchFlags.MFFullTextSearchFlagsLookInFileData;
                    searchCondition.Expression.SetAnyFieldExpression(flags);
                    searchCondition.TypedValue.SetValue(MFilesAPI.MFDataType.MFDatatypeText, field.Value);
                    mfilesAPISearchConditions.Add(-1, searchCondition);
                }
                else
                {
                    if (!int.TryParse(field.Key, out int propertyId) || propertyId == -1)
                        throw new ArgumentOutOfRangeException("Property " + field.Key + " not found!");
                    //------ building search condition
                    MFilesAPI.SearchCondition searchCondition = new MFilesAPI.SearchCondition { ConditionType = field.Comparator };
                    searchCondition.Expression.SetPropertyValueExpression(propertyId, MFilesAPI.MFParentChildBehavior.MFParentChildBehaviorNone, null);
                    // The property definition supplies the data type that decides how the value
                    // text is converted.
                    MFilesAPI.PropertyDef propertyDef = vault.PropertyDefOperations.GetPropertyDef(propertyId);
                    //------ converting to value
                    if (Metadata.TryStringToTypedValue(vault, false, searchCondition.TypedValue, propertyDef, field.Value))
                    {
                        // special for string comparison
                        if (searchCondition.TypedValue.DataType == MFilesAPI.MFDataType.MFDatatypeText && (field.Value.Contains("*") || field.Value.Contains("?")))
                        {
                            // Only Equal and NotEqual switch to wildcard match and non-match;
                            // other comparators stay as they are. Lookup properties reach this
                            // point too, because search mode keeps their value as Text.
                            searchCondition.ConditionType = (searchCondition.ConditionType == MFilesAPI.MFConditionType.MFConditionTypeEqual) ? MFilesAPI.MFConditionType.MFConditionTypeMatchesWildcardPattern : (searchCondition.ConditionType == MFilesAPI.MFConditionType.MFConditionTypeNotEqual) ? MFilesAPI.MFConditionType.MFConditionTypeDoesNotMatchWildcardPattern : searchCondition.ConditionType;
                        }
                        mfilesAPISearchConditions.Add(-1, searchCondition);
                    }
                    else
                    {
                        retValue = false;
                        break;
                    }
                }
            }
            return retValue;
        }
    }
}
