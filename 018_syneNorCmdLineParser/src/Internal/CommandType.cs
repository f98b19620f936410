namespace syneNor.CmdLineParser.Internal {
    using System.Xml.Serialization;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using syneNor.CmdLineParser.Properties;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:draderex-erp.com:cmdlinesyntax-4-0-11")]
    public class CommandType  {
        
        private string descriptionField;
        
        private CommandValueType[] mandatoryValueField;
        
        private CommandValueType[] optionalValueField;
        
        private object[] itemsField;
        
        private string longNameField;
        
        private string shortNameField;
        
        private bool alwaysShowHelpDetailsField;

        private bool elevationRequiredField;

        private bool ignoreGlobalOptionsField;


        public CommandType() {
            this.alwaysShowHelpDetailsField = false;
            this.elevationRequiredField = false;
            this.ignoreGlobalOptionsField = false;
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
        [System.Xml.Serialization.XmlElementAttribute("MandatoryValue")]
        public CommandValueType[] MandatoryValue {
            get {
                return this.mandatoryValueField;
            }
            set {
                this.mandatoryValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("OptionalValue")]
        public CommandValueType[] OptionalValue {
            get {
                return this.optionalValueField;
            }
            set {
                this.optionalValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CommandOption", typeof(OptionType))]
        [System.Xml.Serialization.XmlElementAttribute("CommandOptionChoice", typeof(OptionChoiceType))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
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
        public bool AlwaysShowHelpDetails {
            get {
                return this.alwaysShowHelpDetailsField;
            }
            set {
                this.alwaysShowHelpDetailsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ElevationRequired {
            get {
                return this.elevationRequiredField;
            }
            set {
                this.elevationRequiredField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool IgnoreGlobalOptions {
            get {
                return this.ignoreGlobalOptionsField;
            }
            set {
                this.ignoreGlobalOptionsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public IOptionType[] CommandOption {
            get {
                if (Items == null) { return null; }

                IOptionType[] commandOption = new IOptionType[Items.Length];

                for (int i = 0; i < Items.Length; i++) {
                    commandOption[i] = (IOptionType)Items[i];
                }

                return commandOption;
            }
        }

        internal static bool IsCommandValue(string check) {
            return !check.StartsWith("/",StringComparison.OrdinalIgnoreCase) && !check.StartsWith("-",StringComparison.OrdinalIgnoreCase);
        }

        internal bool NameEquals(string check, bool caseSensitive) {
            if (caseSensitive) {
                return (check == LongName || check == ShortName);
            } else {
                return string.Equals(check, LongName, StringComparison.CurrentCultureIgnoreCase) || string.Equals(check, ShortName, StringComparison.CurrentCultureIgnoreCase);
            }
        }

        internal string RenderHelp(bool detailsOn, bool isSingleCommandApp) {
            string helpString = string.Empty;
            helpString += "$AppName$";

            if (!isSingleCommandApp) {
                if (ShortName == null) {
                    helpString += " " + LongName;
                } else {
                    helpString += string.Format(System.Globalization.CultureInfo.CurrentCulture, " ({0}|{1})", LongName, ShortName);
                }
            }

            if (MandatoryValue != null) {
                foreach (CommandValueType value in MandatoryValue) {
                    helpString += " " + value.RenderHelp(false);
                }
            }

            if (OptionalValue != null) {
                string closing = string.Empty;
                foreach (CommandValueType value in OptionalValue) {
                    helpString += " [" + value.RenderHelp(false);
                    closing += "]";
                }
                helpString += closing;
            }

            if (CommandOption != null) {
                foreach (IOptionType option in CommandOption) {
                    helpString += " " + option.RenderHelp(false);
                }
            }

            if (!IgnoreGlobalOptions) {
                helpString += " $GlobalOptionsShort$";
            }

            if (detailsOn) {
                helpString += string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                            syneNor.CmdLineParser.Properties.Resources.CommandType_CommandHeader,
                                            SplitText(Description),
                                            LongName);

                bool hasValues = (MandatoryValue != null || OptionalValue != null);
                if (hasValues) {
                    helpString += syneNor.CmdLineParser.Properties.Resources.CommandType_ValuesHeader;
                }

                if (MandatoryValue != null) {
                    foreach (CommandValueType value in MandatoryValue) {
                        helpString += value.RenderHelp(true) + Environment.NewLine;
                    }
                }

                if (OptionalValue != null) {
                    foreach (CommandValueType value in OptionalValue) {
                        helpString += value.RenderHelp(true) + " (optional)" + Environment.NewLine;
                    }
                }

                if (CommandOption != null) {
                    helpString += syneNor.CmdLineParser.Properties.Resources.CommandType_OptionsHeader;
                    foreach (IOptionType option in CommandOption) {
                        helpString += option.RenderHelp(true) + Environment.NewLine;
                    }
                }

                if (!IgnoreGlobalOptions) {
                    helpString = helpString.TrimEnd(new char[] {
                                                '\r',
                                                '\n',
                                            });

                    helpString += Environment.NewLine + "$GlobalOptionsLong$";
                }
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

                if (j < words.GetUpperBound(0) &&
                    lineLength >= 62 && lineLength + (1 + words[j + 1].Length) > 72) {
                    output += Environment.NewLine +"   ";
                    lineLength = 0;
                }
            }

            return output;
        }

    }
}
