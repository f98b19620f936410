using Procad.ProfileNT.DomainModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using System.Linq.Expressions;

namespace draderex.DMS.ProFx
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class Metadata : Dictionary<string, string>
    {
        #region Fields

        /// <summary>
        /// Defines the inputFormats
        /// </summary>
        private readonly string[] inputFormats = new[] {
                "dd.MM.yyyy HH:mm:ss",
                "dd.MM.yyyy",
                "MM/dd/yyyy HH:mm:ss",
                "MM/dd/yyyy",
                "yyyy-MM-dd HH:mm:ss",
                "yyyy-MM-dd",
                "dd-MMM-yyyy HH:mm:ss",
                "dd-MMM-yyyy",
                "dd/MMM/yyyy HH:mm:ss",
                "dd/MMM/yyyy",
                "yyyyMMdd"
            };

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Metadata"/> class.
        /// </summary>
        public Metadata()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Metadata"/> class.
        /// </summary>
        /// <param name="dictionary">The dictionary<see cref="Dictionary{string, string}"/></param>
        public Metadata(Dictionary<string, string> dictionary)
            : base(dictionary)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Metadata"/> class.
        /// </summary>
        /// <param name="dictionary">The dictionary<see cref="Dictionary{string, object}"/></param>
        public Metadata(Dictionary<string, object> dictionary)
            : base(dictionary.ToDictionary(i => i.Key, i => i.Value?.ToString()))
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Performs an implicit conversion from <see cref="Metadata"/> to <see cref="Dictionary{string, object}"/>.
        /// </summary>
        /// <param name="metadata">The metadata<see cref="Metadata"/></param>
        /// <returns>The <see cref="Dictionary{string, object}"/></returns>
        public static implicit operator Dictionary<string, object>(Metadata metadata)
        {
            // Copies every entry into a new dictionary, with the same strings now typed as object,
            // so adding or removing entries in one dictionary does not affect the other.
            return metadata.ToDictionary(i => i.Key, i => (object)i.Value);
        }

        /// <summary>
        /// The FieldNameFromQName
        /// </summary>
        /// <param name="qName">The qName<see cref="QName"/></param>
        /// <returns>The <see cref="string?"/></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "q")]
        protected string? FieldNameFromQName(QName qName)
        {
            // Stays null for a null QName and for any qualifier other than None or Value, and
            // every caller skips a field whose name comes back null or empty.
            string? name = null;

            if (qName != null)
            {
                if (qName.Qualifier == QualifierType.None)
                {
                    name = qName.LocalFieldName;
                }
                else if (qName.Qualifier == QualifierType.Value)
                {
                    // A value-qualified field gets the "[v]" suffix, so local name Title becomes
                    // key "Title[v]". GetFieldSchemaByName in SearchConditions strips the same
                    // suffix to find the field again.
                    name = qName.LocalFieldName + "[v]";
                }
            }

            return name;
        }

        /// <summary>
        /// The ConvertToDRADEREXDates
        /// </summary>
        /// <param name="doc">The doc<see cref="IDocument"/></param>
        public void ConvertToDRADEREXDates(IDocument doc)
        {
            Connector.PrintDebugInformation("draderex.DMS.ProFx.FromDoc() Start");

            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            //ClassSchemata
            foreach (IClassSchema cs in doc.ClassSchemata())
            {
                //FieldSchemata
                foreach (IFieldSchema fs in cs.FieldSchemata())
                {
                    QName q = fs.FieldName;
                    string name = FieldNameFromQName(q);

                    // Only keys already present in the dictionary are touched, and only when the
                    // schema's value type is named DateTime; the type is matched by its name
                    // string, not by Type identity.
                    if (!String.IsNullOrEmpty(name) && ContainsKey(name) && fs.ValueType.Name == "DateTime")
                    {
                        Connector.PrintDebugInformation("draderex.DMS.ProFx.ConvertToDRADEREXDates(key: " + name + ",oldValue: " + this[name] + ")");

                        // A value that matches none of inputFormats, including a null value, stays
                        // unchanged; a value that matches is rewritten as yyyyMMdd.
                        if (DateTime.TryParseExact(this[name], inputFormats,
                            CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d))
                        {
                            this[name] = d.ToString("yyyyMMdd");
                        }

                        Connector.PrintDebugInformation("draderex.DMS.ProFx.ConvertToDRADEREXDates(key: " + name + ",newValue: " + this[name] + ")");
                    }//if
                }//foreach
            }//foreach
        }//ConvertToDRADEREXDates

        /// <summary>
        /// The ConvertToProfileDates
        /// </summary>
        /// <param name="doc">The doc<see cref="IDocument"/></param>
        public void ConvertToProfileDates(IDocument doc)
        {
            Connector.PrintDebugInformation("draderex.DMS.ProFx.FromDoc() Start");

            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            //ClassSchemata
            foreach (IClassSchema cs in doc.ClassSchemata())
            {
                //FieldSchemata
                foreach (IFieldSchema fs in cs.FieldSchemata())
                {
                    QName q = fs.FieldName;
                    string name = FieldNameFromQName(q);

                    if (!String.IsNullOrEmpty(name) && ContainsKey(name) && fs.ValueType.Name == "DateTime")
                    {
                        Connector.PrintDebugInformation("draderex.DMS.ProFx.ConvertToProfileDates(key: " + name + ",oldValue: " + this[name] + ")");

                        if (DateTime.TryParseExact(this[name], inputFormats,
                            CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d))
                        {
                            this[name] = d.ToString("yyyy-MM-dd");
                        }

                        Connector.PrintDebugInformation("draderex.DMS.ProFx.ConvertToProfileDates(key: " + name + ",newValue: " + this[name] + ")");
                    }//if
                }//foreach
            }//foreach
        }//ConvertToProfileDates

        /// <summary>
        /// The FromDoc
        /// </summary>
        /// <param name="doc">The doc<see cref="IDocument"/></param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public void FromDoc(IDocument doc)
        {
            Connector.PrintDebugInformation("draderex.DMS.ProFx.FromDoc() Start");

            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            //ClassSchemata
            foreach (IClassSchema cs in doc.ClassSchemata())
            {
                //FieldSchemata
                foreach (IFieldSchema fs in cs.FieldSchemata())
                {
                    QName q = fs.FieldName;
                    string name = FieldNameFromQName(q);
                    if (!String.IsNullOrEmpty(name))
                    {
                        // Reads the field with its full QName. ValueFromObject turns the result
                        // into text, and a null result is stored as a null entry.
                        string value = ValueFromObject(doc.Get<object>(q));
                        
                        Connector.PrintDebugInformation("draderex.DMS.ProFx.FromDoc(key: " + name + ",value: " + value + ")");

                        // A date field whose text equals the default DateTime in day.month.year
                        // form is skipped entirely, so it adds no entry and leaves any existing
                        // entry as it was.
                        if (!(fs.ValueType.Name == "DateTime" && value == "01.01.0001 00:00:00"))
                        {
                            // DateTime text that fits one of inputFormats is normalized to
                            // yyyyMMdd; date text in any other form is stored exactly as read.
                            if (fs.ValueType.Name == "DateTime" && DateTime.TryParseExact(value, inputFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d))
                            {
                                value = d.ToString("yyyyMMdd");
                            }

                            // When several class schemata yield the same key, the field read last
                            // overwrites the earlier values.
                            if (!ContainsKey(name))
                            {
                                Add(name, value);
                            }
                            else
                            {
                                this[name] = value;
                            }
                        }//if
                    }//if
                }//foreach
            }//foreach
        }//FromDoc

        /// <summary>
        /// The ValueFromObject
        /// </summary>
        /// <param name="item">The item<see cref="object?"/></param>
        /// <returns>The <see cref="string?"/></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public string? ValueFromObject(object? item)
        {
            string? value = null;
            if (item != null)
            {
                //Special case QName
                if (item is QName qClass)
                {
                    // A QName value is stored by its local class name with "//" replaced by "/",
                    // instead of by its ToString text.
                    value = qClass.LocalClassName.Replace("//", "/");
                }
                else
                {
                    value = item.ToString();
                }
            }
            return value;
        }//ValueFromObject

        /// <summary>
        /// The ToDoc
        /// </summary>
        /// <param name="doc">The doc<see cref="IDocument"/></param>
        /// <param name="entity">The entity<see cref="IEntityContext"/></param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public void ToDoc(IDocument doc, IEntityContext entity)
        {
            Connector.PrintDebugInformation("draderex.DMS.ProFx.ToDoc() Start");
            // Looks up the neutral title of the document status field. When that title is null or
            // empty, the status handling below is skipped for every field.
            string neutralNameStatus = entity.Model.TitleManager.FindTitle(QConst.Q_Document_StatusId, TitleLanguage.Neutral);

            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            //ClassSchemata
            foreach (IClassSchema cs in doc.ClassSchemata())
            {
                //FieldSchemata
                foreach (IFieldSchema fs in cs.FieldSchemata())
                {
                    //Status handling
                    if (!string.IsNullOrEmpty(neutralNameStatus) && FieldNameFromQName(fs.FieldName) == neutralNameStatus && ContainsKey(neutralNameStatus) && !String.IsNullOrEmpty(this[neutralNameStatus]))
                    {
                        // The stored status must parse as an integer, or int.Parse throws, and it
                        // must match an entry in the entity's status network. An unknown id is
                        // ignored, and SingleOrDefault throws if more than one entry has that id.
                        if (entity.StatusNetwork().SingleOrDefault(p => p.StatusId == int.Parse(this[neutralNameStatus])) != null)
                        {
                            if (this[neutralNameStatus] != doc.Get<int>(fs.FieldName).ToString())
                            {
                                // The status changes only when it differs from the document's
                                // current status and the current value is not 0. For example,
                                // metadata "5" against current 3 calls ChangeStatus(5), while
                                // against current 0 nothing happens.
                                if (doc.Get<int>(fs.FieldName).ToString() != "0")
                                    doc.ChangeStatus(int.Parse(this[neutralNameStatus]));
                            }
                        }
                    }

                    // Values are written only to fields that are neither read-only, system nor
                    // subclass fields, and only for keys present in the dictionary; all other
                    // fields keep their document values.
                    if (!fs.IsReadOnly && !fs.IsSystemField && !fs.IsSubClassField)
                    {
                        QName q = fs.FieldName;
                        string name = FieldNameFromQName(q);
                        if (!String.IsNullOrEmpty(name) && ContainsKey(name))
                        {
                            //try to interpred DateTime Values
                            Connector.PrintDebugInformation("draderex.DMS.ProFx.ToDoc(key: " + name + ",this[key]: " + this[name] + ")");

                            if (fs.ValueType.Name == "DateTime")
                            {
                                //Try to get date
                                if (!String.IsNullOrWhiteSpace(this[name]))
                                {
                                    // A non-blank date is written as yyyy-MM-dd text only when it
                                    // matches one of inputFormats; otherwise the document's date
                                    // stays as it was.
                                    if (DateTime.TryParseExact(this[name], inputFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d))
                                    {
                                        doc.Set<object>(q, d.ToString("yyyy-MM-dd"));
                                    }
                                }
                                else
                                {
                                    //reset DateTime to default value
                                    doc.SetDefaultValue(q);
                                }
                                continue;
                            }
                            else if (fs.ValueType.Name != "Object")
                            {
                                // Reached only for value types other than DateTime and Object, and
                                // the dictionary string is passed unchanged as an object; fields
                                // typed Object are never written.
                                doc.Set<object>(q, this[name]);
                            }
                        }//if
                    }//if
                }//foreach
            }//foreach
        }//ToDoc

        #endregion Methods
    } // class Metadata
} // draderex.DMS.ProFx namespace
