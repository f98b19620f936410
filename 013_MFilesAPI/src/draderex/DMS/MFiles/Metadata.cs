/*
 * Holds an object's metadata as a flat string dictionary keyed by property definition ID, plus
 * reserved "mfiles." keys for identity and attached files. FromDoc fills it from an object version
 * in a vault and writes timestamps as yyyyMMdd text. ToPropertyValues goes the other way, turning
 * each numeric key back into a typed property value through TryStringToTypedValue. The
 * search-condition builder also uses that method, with its ToPropertyValue flag off. FromDoc's
 * eight-digit timestamps match the layout TryStringToTypedValue parses, so metadata read from one
 * object can be written back as property values. Both directions resolve property definitions
 * through the vault that is passed in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace draderex.DMS.MFiles
{
    /// <summary>
    /// Keys are either a property definition ID as decimal text or a name starting with "mfiles.";
    /// only the numeric keys are turned back into property values.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public class Metadata : Dictionary<string, string>
    {
        public Metadata()
        {
        }

        public Metadata(Dictionary<string, string> dictionary) : base(dictionary)
        {
        }

        /// <summary>
        /// Each value is flattened with ToString, so typed inputs become text and keep no type
        /// information.
        /// </summary>
        public Metadata(Dictionary<string, object> dictionary) : base(dictionary.ToDictionary(i => i.Key, i => i.Value.ToString()))
        {
        }


        /// <summary>
        /// Each string value is boxed as-is, so values that came in as numbers or other types
        /// through the object constructor come back out as strings.
        /// </summary>
        public static implicit operator Dictionary<string, object>(Metadata metadata)
        {
            return metadata.ToDictionary(i => i.Key, i => (object)i.Value);
        }


        /// <summary>
        /// Adds a missing key or overwrites an existing one, so repeated calls for the same key
        /// don't hit the duplicate-key exception that Add throws.
        /// </summary>
        public void SetItem(string key, string value)
        {
            if (!ContainsKey(key))
                Add(key, value);
            else
                this[key] = value;
        }

        /// <summary>
        /// Adds entries from the given object version without clearing the dictionary, so matching
        /// keys are overwritten and unrelated existing keys are kept.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public void FromDoc(MFilesAPI.Vault vault, MFilesAPI.ObjVer doc)
        {
            if (doc == null)
                throw new ArgumentNullException(nameof(doc));
            MFilesAPI.ObjectVersionAndProperties objectVersionAndProperties = vault.ObjectOperations.GetObjectVersionAndProperties(doc, false);

            SetItem("mfiles.type", objectVersionAndProperties.VersionData.ObjVer.Type.ToString());
            SetItem("mfiles.id", objectVersionAndProperties.VersionData.ObjVer.ID.ToString());
            SetItem("mfiles.version", objectVersionAndProperties.VersionData.ObjVer.Version.ToString());
            // GUIDs are stored without their surrounding braces.
            SetItem("mfiles.objectguid", objectVersionAndProperties.VersionData.ObjectGUID.Replace("{", "").Replace("}", ""));

            foreach (MFilesAPI.PropertyValue propertyValue in objectVersionAndProperties.Properties)
            {
                MFilesAPI.PropertyDef propertyDef = vault.PropertyDefOperations.GetPropertyDef(propertyValue.PropertyDef);
                // For timestamps the fixed offsets below assume this text starts with YYYY-MM-DD.
                string value = propertyValue.GetValueAsTextEx(false, true, true, false, false, false, false);
                // An unset timestamp renders as the minimum date string and is skipped, so no key
                // is written for it. Values of other types are written even when empty.
                if (propertyDef.DataType != MFilesAPI.MFDataType.MFDatatypeTimestamp || value != "0001-01-01 00:00:00.000000000")
                {
                    // Keeps only the date as yyyyMMdd by taking characters 0-3, 5-6 and 8-9 of
                    // "YYYY-MM-DD ...", which drops the separators and the time of day.
                    if (propertyDef.DataType == MFilesAPI.MFDataType.MFDatatypeTimestamp)
                        value = value.Substring(0, 4) + value.Substring(5, 2) + value.Substring(8, 2);
                    SetItem(propertyDef.ID.ToString(), value);
                }
            }

            // Orders the file list with the oldest-created file first before the numbered keys are
            // written.
            objectVersionAndProperties.VersionData.Files.Sort(new CreationTimeComparer());

            SetItem("mfiles.files.count", objectVersionAndProperties.VersionData.Files.Count.ToString());
            // The file collection is indexed from 1, so i runs from 1 to Count and the keys go
            // from files[1] to files[Count]. An object without files gets only a count of "0".
            for (int i = 1; i <= objectVersionAndProperties.VersionData.Files.Count; i++)
            {
                SetItem("mfiles.files[" + i.ToString() + "].name", objectVersionAndProperties.VersionData.Files[i].GetNameForFileSystem());
                SetItem("mfiles.files[" + i.ToString() + "].id", objectVersionAndProperties.VersionData.Files[i].ID.ToString());
                SetItem("mfiles.files[" + i.ToString() + "].version", objectVersionAndProperties.VersionData.Files[i].Version.ToString());
                SetItem("mfiles.files[" + i.ToString() + "].guid", objectVersionAndProperties.VersionData.Files[i].FileGUID.Replace("{", "").Replace("}", ""));
            }
        }




        /// <summary>
        /// Builds a new PropertyValues from every entry whose key parses as an int other than -1.
        /// The "mfiles." keys fail the parse and are skipped. Entries whose value can't be
        /// converted are silently left out, so the result may hold fewer items than there are
        /// numeric keys.
        /// </summary>
        public MFilesAPI.PropertyValues ToPropertyValues(MFilesAPI.Vault vault)
        {
            MFilesAPI.PropertyValues propertyValues = new MFilesAPI.PropertyValues();
            foreach (KeyValuePair<string, string> field in this)
            {
                string id = field.Key;
                string value = field.Value;
                if (!int.TryParse(id, out int propertyDef))
                    propertyDef = -1;
                if (propertyDef != -1)
                {
                    // Each key costs one vault lookup for its definition, and the data type in
                    // that definition decides how the text is converted.
                    MFilesAPI.PropertyDef propertyDefObject = vault.PropertyDefOperations.GetPropertyDef(propertyDef);
                    MFilesAPI.PropertyValue propertyValue = new MFilesAPI.PropertyValue { PropertyDef = propertyDefObject.ID };
#pragma warning disable CA1062 // Validate arguments of public methods
                    // Passing true resolves lookups to value-list item IDs and converts timestamps
                    // from local time to UTC.
                    if (TryStringToTypedValue(vault, true, propertyValue.Value, propertyDefObject,  value))
#pragma warning restore CA1062 // Validate arguments of public methods
                        propertyValues.Add(-1, propertyValue);
                }
            }
            return propertyValues;
        }


        /// <summary>
        /// Parses text into typedValue according to propertyDef.DataType and returns whether a
        /// value was set. Unsupported data types and failed parses leave typedValue as it was and
        /// return false. ToPropertyValue true means the result will be stored on an object; false
        /// means it feeds a search condition, which changes how lookups and timestamps are handled.
        /// </summary>
        public static bool TryStringToTypedValue(MFilesAPI.Vault vault, bool ToPropertyValue, MFilesAPI.TypedValue typedValue, MFilesAPI.PropertyDef propertyDef, string value)
        {
            bool retValue = false;
            // Text is taken verbatim, including empty text, and always succeeds.
            if (propertyDef.DataType == MFilesAPI.MFDataType.MFDatatypeText)
            {
                typedValue.SetValue(propertyDef.DataType, value);
                retValue = true;
            }
            else if (propertyDef.DataType == MFilesAPI.MFDataType.MFDatatypeInteger && !string.IsNullOrWhiteSpace(value))
            {
                // Integers are parsed as double with the invariant culture, so grouped or decimal
                // input is accepted. The cast then truncates toward zero: "1,234.9" gives 1234.
                if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out double d))
                {
                    typedValue.SetValue(propertyDef.DataType, (int)d);
                    retValue = true;
                }
            }
            else if (propertyDef.DataType == MFilesAPI.MFDataType.MFDatatypeLookup || propertyDef.DataType == MFilesAPI.MFDataType.MFDatatypeMultiSelectLookup)
            {
                // For storage the text must name an existing value-list item; whitespace or no
                // match returns false.
                if (ToPropertyValue)
                {
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        MFilesAPI.SearchConditions searchConditions = new MFilesAPI.SearchConditions();

                        MFilesAPI.SearchCondition searchCondition = new MFilesAPI.SearchCondition { ConditionType = MFilesAPI.MFConditionType.MFConditionTypeEqual };
                        MFilesAPI.ObjType valueList = vault.ValueListOperations.GetValueList(propertyDef.ValueList);
                        // Items in external value lists are matched on their display ID, and items
                        // in other lists on their name, both by equality.
                        searchCondition.Expression.SetValueListItemExpression((MFilesAPI.MFValueListItemPropertyDef)(valueList.External ? MFilesAPI.MFBuiltInValueListItemProperty.MFBuiltInValueListItemPropertyDisplayID : MFilesAPI.MFBuiltInValueListItemProperty.MFBuiltInValueListItemPropertyName), MFilesAPI.MFParentChildBehavior.MFParentChildBehaviorNone, null);
                        searchCondition.TypedValue.SetValue(MFilesAPI.MFDataType.MFDatatypeText, value);
                        searchConditions.Add(-1, searchCondition);
                        MFilesAPI.ValueListItemSearchResults valueListItemSearchResults = vault.ValueListItemOperations.SearchForValueListItemsEx(propertyDef.ValueList, searchConditions, false, MFilesAPI.MFExternalDBRefreshType.MFExternalDBRefreshTypeNone, true);
                        // Only the first hit's ID is used; the results collection is indexed from
                        // 1. A multi-select lookup therefore also receives a single item ID.
                        if (valueListItemSearchResults.Count > 0)
                        {
                            typedValue.SetValue(propertyDef.DataType, valueListItemSearchResults[1].ID);
                            retValue = true;
                        }
                    }
                }
                else
                {
                    // For a search the text stays a Text value instead of being resolved to an
                    // item, which lets the caller turn it into a wildcard match.
                    typedValue.SetValue(MFilesAPI.MFDataType.MFDatatypeText, value);
                    retValue = true;
                }
            }
            else if (propertyDef.DataType == MFilesAPI.MFDataType.MFDatatypeFloating && !string.IsNullOrWhiteSpace(value))
            {
                if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out double d))
                {
                    typedValue.SetValue(propertyDef.DataType, d);
                    retValue = true;
                }
            }
            else if (propertyDef.DataType == MFilesAPI.MFDataType.MFDatatypeBoolean)
            {
                // This branch always succeeds. It tries "true"/"false" first, then an unsigned
                // integer (0 is false, anything else is true), then ".t."/".f.". Last, the
                // unanchored pattern makes any text containing y, j or t true, so "yes" and "ja"
                // give true while "no" and "" give false.
                if (!bool.TryParse(value, out bool d))
                {
                    if (!uint.TryParse(value, out uint i))
                    {
                        if (value.ToLower() != ".f." && value.ToLower() != ".t.")
                            d = Regex.IsMatch(value, "[yjt].*", RegexOptions.IgnoreCase) ? true : false;
                        else
                            d = value.ToLower() == ".t." ? true : false;
                    }
                    else
                        d = Convert.ToBoolean(i);
                }
                typedValue.SetValue(propertyDef.DataType, d);
                retValue = true;
            }
            else if (((propertyDef.DataType == MFilesAPI.MFDataType.MFDatatypeTimestamp && value.Length >= 8)
                || (propertyDef.DataType == MFilesAPI.MFDataType.MFDatatypeDate && value.Length >= 8)
                || (propertyDef.DataType == MFilesAPI.MFDataType.MFDatatypeTime && value.Length >= 12)))
            {
                // The expected layout is yyyyMMdd, optionally followed by HH, mm, ss and fff, and
                // Time values need at least 12 characters. Each optional part is read only when
                // the string is long enough, and missing parts stay 0. For example, a 16-character
                // value gets seconds but fraction 0, and an 8-character value is midnight.
                uint year = 0, month = 0, day = 0, hour = 0, minute = 0, second = 0, fraction = 0;
                MFilesAPI.Timestamp timestamp = new MFilesAPI.Timestamp();
                // If any slice that is read isn't numeric, the whole conversion fails and false is
                // returned.
                if (uint.TryParse(value.Substring(0, 4), out year)
                    && uint.TryParse(value.Substring(4, 2), out month)
                    && uint.TryParse(value.Substring(6, 2), out day)
                    && (value.Length < 10 || uint.TryParse(value.Substring(8, 2), out hour))
                    && (value.Length < 12 || uint.TryParse(value.Substring(10, 2), out minute))
                    && (value.Length < 14 || uint.TryParse(value.Substring(12, 2), out second))
                    && (value.Length < 17 || uint.TryParse(value.Substring(14, 3), out fraction)))
                {
                    timestamp.Year = year;
                    timestamp.Month = month;
                    timestamp.Day = day;
                    timestamp.Hour = hour;
                    timestamp.Minute = minute;
                    timestamp.Second = second;
                    timestamp.Fraction = fraction;
                    // Timestamps are converted from local time to UTC only when storing; for a
                    // search they are used as given. Date and Time types receive
                    // timestamp.GetValue() instead of the Timestamp object.
                    typedValue.SetValue(propertyDef.DataType, (propertyDef.DataType == MFilesAPI.MFDataType.MFDatatypeTimestamp) ? (ToPropertyValue ? timestamp.LocalTimeToUtc() : timestamp) : (object)timestamp.GetValue());
                    retValue = true;
                }
            }
            return retValue;
        }
    }
}
