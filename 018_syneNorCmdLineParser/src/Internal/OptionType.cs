namespace syneNor.CmdLineParser.Internal {
    using System.Xml.Serialization;
    using System.Security;

    using syneNor.CmdLineParser.Properties;
    using System;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:draderex-erp.com:cmdlinesyntax-4-0-11")]
    public class OptionType : CmdLineBase, IOptionType {
        
        private string descriptionField;
        
        private OptionValueType valueField;
        
        private string[] requiredOptionsField;
        
        private string[] improperOptionsField;
        
        private string longNameField;
        
        private string shortNameField;
        
        private bool mandatoryField;

        public OptionType() {
            this.mandatoryField = false;
        }

        /// <remarks/>
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        public OptionValueType Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("RequiredOptions")]
        public string[] RequiredOptions {
            get {
                return this.requiredOptionsField;
            }
            set {
                this.requiredOptionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ImproperOptions")]
        public string[] ImproperOptions {
            get {
                return this.improperOptionsField;
            }
            set {
                this.improperOptionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string LongName {
            get {
                return this.longNameField;
            }
            set {
                this.longNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ShortName {
            get {
                return this.shortNameField;
            }
            set {
                this.shortNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Mandatory {
            get {
                return this.mandatoryField;
            }
            set {
                this.mandatoryField = value;
            }
        }

        internal static bool IsOption(string check) {
            return (check.StartsWith("/",StringComparison.OrdinalIgnoreCase) || check.StartsWith("-",StringComparison.OrdinalIgnoreCase));
        }

        internal static string GetOptionName(string option) {
            if (option.Contains(":") || option.Contains("=")) {
                return option.Substring(1, option.IndexOfAny(new char[] { ':', '=', }) - 1);
            } else {
                return option.Substring(1);
            }
        }

        internal static string GetOptionValue(string option) {
            if (option.Contains(":") || option.Contains("=")) {
                return option.Substring(option.IndexOfAny(new char[] { ':', '=', }) + 1);
            }

            return null;
        }

        internal bool NameEquals(string check, bool caseSensitive) {
            if (caseSensitive) {
                return (check == LongName || check == ShortName);
            } else {
                return check.Equals(LongName, StringComparison.CurrentCultureIgnoreCase) || check.Equals(ShortName, StringComparison.CurrentCultureIgnoreCase);
            }
        }

        public string RenderHelp(bool detailsOn) {
            return RenderHelp(detailsOn, false);
        }
        internal string RenderHelp(bool detailsOn, bool choiceMember) {
            string helpString = string.Empty;

            if (string.IsNullOrEmpty(ShortName)) {
                helpString += "-" + LongName;
            } else {
                helpString += string.Format(System.Globalization.CultureInfo.CurrentCulture, "-({0}|{1})", LongName, ShortName);
            }

            helpString += (Value != null) ? string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                          ":<{0}>",
                                                          Value.DisplayType) : string.Empty;

            if (detailsOn) {
                helpString = "   " + helpString;

                if (Value != null && !string.IsNullOrEmpty(Value.DefaultValue)) {
                    if (helpString.Length < 65 - 25) {
                        helpString += new string(' ', 65 - 25 - helpString.Length);
                    }
                    helpString += string.Format(System.Globalization.CultureInfo.CurrentCulture, "(default: '{0}')", Value.DefaultValue);
                }

                if (Mandatory == false && choiceMember == false) {
                    if (helpString.Length < 65) {
                        helpString += new string(' ', 65 - helpString.Length);
                    }
                    helpString += "(optional)";
                }

                helpString += Environment.NewLine + "\t" + SplitText(Description);

                if (Exists(RequiredOptions)) {
                    helpString += Environment.NewLine + "\t(requires:";
                    foreach (string option in RequiredOptions) {
                        helpString += " -" + option;
                    }
                    helpString += ")";
                }

                if (Exists(ImproperOptions)) {
                    helpString += Environment.NewLine + "\t(improper:";
                    foreach (string option in ImproperOptions) {
                        helpString += " " + option;
                    }
                    helpString += ")";
                }

                helpString += Environment.NewLine + Environment.NewLine;
            } else {
                if (Mandatory == false && choiceMember == false) {
                    helpString = "[" + helpString + "]";
                }

                helpString = Environment.NewLine + "   " + helpString;
            }

            return helpString;
        }

        internal string SplitText(string text) {
            string output = string.Empty;
            int j = 0;
            int lineLength = 0;
            string[] words = text.Split(new char[] {
                                            ' ',
                                        });

            for (j = 0; j <= words.GetUpperBound(0); j++) {
                output += " " + words[j];
                lineLength += " ".Length + words[j].Length;

                if (j < words.GetUpperBound(0) && lineLength >= 96 - 34 &&
                    lineLength + (1 + words[j + 1].Length) > 72) {
                    output += Environment.NewLine + "\t";
                    lineLength = 0;
                }
            }

            return output;
        }
    }

}
