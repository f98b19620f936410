/*
 * Holds search criteria keyed by DocuWare database field name and writes them into a
 * DialogExpression as conditions and sort order. Keys starting with "draderex" are control entries
 * and are not used as field conditions. The "draderexOrderBy" entry is parsed into the sort order.
 * A string value is used as a single value and a List<object> as a range. Both Set methods replace
 * the expression's list and return false when some name has no matching dialog field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using DocuWare.Platform.ServerClient;

namespace draderex.DMS.DocuWare {
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
    public class SearchConditions : Dictionary<string, object> {
        public SearchConditions() { }

        public SearchConditions(Dictionary<string, object> dictionary) : base(dictionary) { }

        public SearchConditions(Dictionary<string, string> dictionary) :
            base(dictionary.ToDictionary(i => i.Key, i => (object)i.Value)) { }

        // Allow an implicit conversion to dictionary<string,string>
        [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
        public static implicit operator Dictionary<string, string>(SearchConditions searchConditions) {
            // Every value must be non-null, because ToString is called on each one.
            return searchConditions.ToDictionary(i => i.Key, i => i.Value.ToString());
        }


        /*
         * Universally build the dialog expression search condition based on the set metadata
         */
        public bool SetDialogExpressionConditions(DialogExpression dialogExpression, Dialog dialog) {
            if (dialogExpression == null) {
                throw new ArgumentNullException(nameof(dialogExpression));
            }

            if (dialog == null) {
                throw new ArgumentNullException(nameof(dialog));
            }

            // An unknown field only clears this flag and is skipped, so the remaining conditions
            // are still applied.
            bool result = true;

            List<DialogExpressionCondition> condition = new List<DialogExpressionCondition>();

            foreach (KeyValuePair<string, object> kv in this) {
                // The length test comes first so that Substring(0, 8) cannot throw on short keys.
                if (kv.Key.Length < 8 || kv.Key.Substring(0, 8) != "draderex") {
                    DialogField dialogField = dialog.Fields.Where(f => f.DBFieldName == kv.Key).FirstOrDefault();

                    if (dialogField == null) {
                        result = false;
                        continue;
                    }

                    string valueString = null;
                    string valueRangeStart = null;
                    string valueRangeEnd = null;

                    // The type checks are exact, so values of any other type fall through to the
                    // skip below.
                    if (kv.Value.GetType() == typeof(string)) {
                        valueString = kv.Value.ToString();
                    } else if (kv.Value.GetType() == typeof(List<object>)) {
                        // The first element becomes the range start and the second the range end.
                        // Further elements are ignored, and an empty list adds no condition.
                        List<object> valueRange = (List<object>)kv.Value;
                        if (valueRange.Count() >= 1) {
                            valueRangeStart = valueRange[0].ToString();
                        }

                        if (valueRange.Count() >= 2) {
                            valueRangeEnd = valueRange[1].ToString();
                        }
                    } else {
                        continue;
                    }

                    if ((valueRangeStart != null) || (valueRangeEnd != null)) {
                        // A missing bound becomes an empty string. For example, ["100"] gives
                        // Create(key, "100", "").
                        condition.Add(DialogExpressionCondition.Create(kv.Key, (valueRangeStart ?? ""), (valueRangeEnd ?? "")));
                    } else if (valueString != null) {
                        condition.Add(DialogExpressionCondition.Create(kv.Key, valueString));
                    }
                }
            }

            dialogExpression.Condition = condition;

            return result;
        }


        /*
         * Universally build the sort order search condition based on the orderBy-metadata value
         */
        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public bool SetDialogExpressionSortOrder(DialogExpression dialogExpression, Dialog dialog) {
            if (dialogExpression == null) {
                throw new ArgumentNullException(nameof(dialogExpression));
            }

            if (dialog == null) {
                throw new ArgumentNullException(nameof(dialog));
            }

            bool result = true;

            String orderByValue = null;
            List<SortedField> sortOrder = new List<SortedField>();

            if (ContainsNoneEmptyValue("draderexOrderBy")) {
                orderByValue = GetUnescapedStringValue("draderexOrderBy");
            }

            if (!string.IsNullOrEmpty(orderByValue)) {
                foreach (String orderByPart in orderByValue.Split(',')) {
                    String orderByField = orderByPart.Trim();
                    SortDirection sortDirection = SortDirection.Default;

                    // The suffix test runs on the untrimmed part. For "Name, Date DESC", the part
                    // " Date DESC" ends in " DESC", which yields field "Date" with Desc, while
                    // "Name" keeps the Default direction.
                    if ((orderByPart.Length > 5) && (orderByPart.Substring(orderByPart.Length - 5, 5).ToUpper() == " DESC")) {
                        orderByField = orderByField.Substring(0, orderByField.Length - 5).Trim();
                        sortDirection = SortDirection.Desc;
                    }

                    // At most one of the two suffix tests can match, since " DESC" and " ASC"
                    // differ.
                    if ((orderByPart.Length > 4) && (orderByPart.Substring(orderByPart.Length - 4, 4).ToUpper() == " ASC")) {
                        orderByField = orderByField.Substring(0, orderByField.Length - 4).Trim();
                        sortDirection = SortDirection.Asc;
                    }

                    DialogField dialogField = dialog.Fields.Where(f => f.DBFieldName == orderByField).FirstOrDefault();

                    if (dialogField == null) {
                        result = false;
                        continue;
                    }

                    sortOrder.Add(SortedField.Create(orderByField, sortDirection));
                }
            }

            // If there is no usable orderBy value, the sort order is set to an empty list.
            dialogExpression.SortOrder = sortOrder;

            return result;
        }


        /*
         * Checks if a specific value exists and is not empty
         * 
         * @param key - The metadata key to search
         * 
         * @result - true if the value exists and is not empty
         */
        public bool ContainsNoneEmptyValue(string key) {
            // An empty key is rejected in the same way as null.
            if (string.IsNullOrEmpty(key)) {
                throw new ArgumentNullException(nameof(key));
            }

            // A value counts as empty when its ToString result is empty.
            if ((ContainsKey(key))
                && (this[key] != null)
                && (!string.IsNullOrEmpty(this[key].ToString()))
            ) {
                return true;
            }

            return false;
        }


        /*
         * Get a unescaped search condition value
         * 
         * Escape Character is "\", strings should be quoted with quotation marks ("),
         * strings may be enclosed in parentheses ("(", ")").
         * If a string is quoted, only (\") needs escaping
         * If a string is not quoted, all Lucene/DocuWare special characters need escaping (e.g. "\?")
         */
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Unescaped")]
        public string GetUnescapedStringValue(string key) {
            string result = "";

            // A missing key returns null, which is different from the empty string returned for a
            // blank value.
            if (!ContainsKey(key)) {
                return null;
            }

            string value = this[key].ToString();
            value = value.Trim();

            int i = 0;
            string expectedEndChr = "";

            // Any number of leading "(" are skipped, and ")" then becomes the closing character.
            // For example, "(abc)" yields "abc".
            while ((i < value.Length) && (value.Substring(i, 1) == "(")) {
                i++;
                expectedEndChr = ")";
            }

            // A "NOT " prefix is dropped, so only the operand is returned.
            if (
                (i + 4 <= value.Length)
                && (value.Substring(i, 4) == "NOT ")
            ) {
                i += 4;
            }

            // An opening quote replaces ")" as the closing character, so the text ends at the
            // first unescaped quote.
            if ((i < value.Length) && (value.Substring(i, 1) == "\"")) {
                i++;
                expectedEndChr = "\"";
            }

            if (string.IsNullOrEmpty(expectedEndChr)) {
                if (i < value.Length) {
                    // Unquoted text keeps everything after the skipped prefix. For example, "a\?"
                    // ends up as "a?" once backslashes are removed.
                    result = value.Substring(i);
                }
            } else {
                if (i < value.Length) {
                    int j = i;
                    // Each IndexOf result preceded by a backslash is skipped, and the search
                    // resumes one character later. For "(\"a\\\"b\")" the quote at index 4 is
                    // skipped, the match is at 6, and the result is a"b.
                    for (; j < value.Length; j++) {
                        j = value.IndexOf(expectedEndChr, j);
                        if (j < 0) {
                            // Without a closing character, the text runs to the end of the value.
                            j = value.Length;
                            break;
                        } else if (value.Substring(j - 1, 1) == "\\") {
                            continue;
                        } else {
                            break;
                        }
                    }

                    result = value.Substring(i, j - i);
                }
            }

            // Every backslash is removed, including any that are inside quoted text.
            result = result
                .Replace("\\", "")
                ;

            return result;
        }

    }
}
