namespace syneNor.CmdLineParser.Internal {
    using System.Xml.Serialization;
    using System;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:draderex-erp.com:cmdlinesyntax-4-0-11")] 
    
    public class OptionChoiceType : CmdLineBase, IOptionType {
        
        private OptionType[] optionField;
        
        private bool mandatoryField;


        public OptionChoiceType() {
            this.mandatoryField = true;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Option")]
        public OptionType[] Option {
            get {
                return this.optionField;
            }
            set {
                this.optionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Mandatory {
            get {
                return this.mandatoryField;
            }
            set {
                this.mandatoryField = value;
            }
        }

        /// <remarks/>
        public string RenderHelp(bool detailsOn) {
            string result = string.Empty;

            if (detailsOn) {
                if (Option != null) {
                    for (int i = 0; i < Option.Length; i++) {
                        result += Option[i].RenderHelp(true, true);
                        result = result.TrimEnd(new char[] { 
                                            '\r', 
                                            '\n', 
                                        });

                        result += (Mandatory == false ? " (optional)" : string.Empty) + Environment.NewLine;
                    }
                }
            } else {
                if (Option != null) {
                    for (int i = 0; i < Option.Length; i++) {
                        result += (i == 0 ? string.Empty : "|");
                        result += Option[i].RenderHelp(false, true);
                    }

                    result = "(" + result + ")";

                    if (Mandatory == false) {
                        result = "[" + result + "]";
                    }
                }
            }

            return result;
        }
    }
}
