namespace syneNor.CmdLineParser.Internal {
    using System.Xml.Serialization;
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:draderex-erp.com:cmdlinesyntax-4-0-11")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CommandValueType))]
    public class OptionValueType : CmdLineBase {
        
        private DataType typeField;

        private bool typeFieldSpecified;

        private string displayNameField;
        
        private string defaultValueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DataType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }


        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified {
            get {
                return this.typeFieldSpecified;
            }
            set {
                this.typeFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DisplayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DefaultValue {
            get {
                return this.defaultValueField;
            }
            set {
                this.defaultValueField = value;
            }
        }

        internal static bool CheckType(CmdLineDefinition cmdLine, string check, DataType type) {
            switch (type) {
                case DataType.Boolean:
                    bool boolean;
                    try {
                        bool.Parse(check);
                        boolean = true;
                    } catch {
                        boolean = false;
                    }
                    return boolean;
                case DataType.Command:
                    return Exists(cmdLine.FindCommand(check));
                case DataType.Float:
                    double doubleResult;
                    return double.TryParse(check, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.CurrentCulture, out doubleResult);
                case DataType.FtpUrl:
                    bool ftpResult;
                    try {
                        ftpResult = (new Uri(check, UriKind.Absolute).Scheme == Uri.UriSchemeFtp);
                    } catch {
                        ftpResult = false;
                    }
                    return ftpResult;
                case DataType.Guid:
                    bool guidResult;
                    try {
                        new Guid(check);
                        guidResult = true;
                    } catch {
                        guidResult = false;
                    }
                    return guidResult;
                case DataType.HttpUrl:
                    bool httpResult;
                    try {
                        httpResult = (new Uri(check, UriKind.Absolute).Scheme == Uri.UriSchemeHttp);
                    } catch {
                        httpResult = false;
                    }
                    return httpResult;
                case DataType.Integer:
                    long longResult;
                    return long.TryParse(check, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.CurrentCulture, out longResult);
                case DataType.UncFile:
                    bool uncResult;
                    try {
                        uncResult = new Uri(check, UriKind.Absolute).IsFile;
                    } catch {
                        uncResult = false;
                    }
                    return uncResult;
                case DataType.Uri:
                    bool uriResult;
                    try {
                        new Uri(check, UriKind.Absolute);
                        uriResult = true;
                    } catch {
                        uriResult = false;
                    }
                    return uriResult;
                default:
                    return true;
            }
        }

        internal static object ConvertType(CmdLineDefinition cmdLine, string data, DataType type) {
            switch (type) {
                case DataType.Boolean:
                    return bool.Parse(data);
                case DataType.Command:
                    return cmdLine.FindCommand(data).LongName;
                case DataType.Float:
                    return double.Parse(data, System.Globalization.CultureInfo.CurrentCulture);
                case DataType.Guid:
                    return new Guid(data);
                case DataType.Integer:
                    return long.Parse(data, System.Globalization.CultureInfo.CurrentCulture);
                case DataType.UncFile:
                case DataType.Uri:
                case DataType.HttpUrl:
                case DataType.FtpUrl:
                    return new Uri(data, UriKind.Absolute);
                default:
                    return data;
            }
        }

        internal string DisplayType {
            get { return DisplayName ?? Type.ToString(); }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:draderex-erp.com:cmdlinesyntax-4-0-11")]
    public enum DataType {
        
        /// <remarks/>
        String,
        
        /// <remarks/>
        Boolean,
        
        /// <remarks/>
        Integer,
        
        /// <remarks/>
        Float,
        
        /// <remarks/>
        Guid,
        
        /// <remarks/>
        File,
        
        /// <remarks/>
        Path,
        
        /// <remarks/>
        LocalFile,
        
        /// <remarks/>
        NetworkFile,
        
        /// <remarks/>
        ComputerName,

        /// <remarks/>
        UncFile,

        /// <remarks/>
        Uri,

        /// <remarks/>
        HttpUrl,

        /// <remarks/>
        FtpUrl,

        /// <remarks/>
        Command,
    }

}
