namespace syneNor.CmdLineParser.Internal {
    using System.Xml.Serialization;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using syneNor.CmdLineParser.Properties;
    using System.Reflection;
    

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:draderex-erp.com:cmdlinesyntax-4-0-11")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:draderex-erp.com:cmdlinesyntax-4-0-11", IsNullable=false)]
    public class CmdLineDefinition : CmdLineBase {
        
        private string descriptionField;
        
        private CommandType[] commandField;
        
        private OptionType[] globalOptionField;

        private bool caseSensitiveCommandsField;

        private bool caseSensitiveOptionsField;

        private bool elevationRequiredField;


        /// <remarks/>
        internal CommandType FindCommand(string commandName) {
            foreach (CommandType c in Command) {
                if (c.NameEquals(commandName, this.CaseSensitiveCommands)) {
                    return c;
                }
            }

            return null;
        }

        /// <remarks/>
        internal OptionType FindOption(IOptionType[] options, string optionName) {
            foreach (IOptionType o in options) {
                if (o.GetType() == typeof(OptionType)) {
                    if (((OptionType)o).NameEquals(optionName, this.CaseSensitiveOptions)) {
                        return (OptionType)o;
                    }
                } else {
                    OptionType option;
                    option = FindOption(((OptionChoiceType)o).Option, optionName);
                    if (Exists(option)) {
                        return option;
                    }
                }
            }

            return null;
        }

        /// <remarks/>
        internal bool IsSingleCommand {
            get {
                return !Exists(Command) || Command.Length <= 1;
            }
        }


        internal string RenderHelp(string commandDetail) {
            string helpString = string.Empty;

            if (string.IsNullOrEmpty(commandDetail)) {
                helpString += Description + Properties.Resources.CmdLine_CommandsHeader;
                foreach (CommandType c in Command) {
                    helpString += c.RenderHelp(c.AlwaysShowHelpDetails, IsSingleCommand) + Environment.NewLine + Environment.NewLine;
                }
            } else {
                CommandType command = FindCommand(commandDetail);

                if (command == null) {
                    return string.Format(System.Globalization.CultureInfo.CurrentCulture,

                                         Properties.Resources.CmdLine_CommandUnknown,
                                         commandDetail,
                                         RenderHelp(null));
                }

                helpString += command.RenderHelp(true, IsSingleCommand) + Environment.NewLine;
            }

            if (CaseSensitiveCommands) {
                helpString += Properties.Resources.CmdLine_CommandNameCaseSensitive;
            }

            if (CaseSensitiveOptions) {
                helpString += Properties.Resources.CmdLine_CommandOptionsCaseSensitive;
            }

            string globalOptionsShort = string.Empty;
            if (Exists(GlobalOption)) {
                for (int i = 0; i < GlobalOption.Length; i++) {
                    if (i != 0) {
                        globalOptionsShort += " ";
                    }

                    globalOptionsShort += GlobalOption[i].RenderHelp(false);
                }
            }

            helpString = helpString.Replace("$GlobalOptionsShort$", globalOptionsShort);


            string globalOptionsLong = string.Empty;
            if (Exists(GlobalOption)) {
                globalOptionsLong += Properties.Resources.CmdLine_GlobalOptionsHeader;
                for (int i = 0; i < GlobalOption.Length; i++) {
                    globalOptionsLong += GlobalOption[i].RenderHelp(true);
                }
            }

            helpString = helpString.Replace("$GlobalOptionsLong$", globalOptionsLong);

            Assembly entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly == null) {
                entryAssembly = Assembly.GetExecutingAssembly();
            }
            string appName = entryAssembly.GetName().Name;
            helpString = helpString.Replace("$AppName$", appName);

            Attribute attr = Attribute.GetCustomAttribute(entryAssembly, typeof(AssemblyDescriptionAttribute));
            if (attr != null) {
                helpString = helpString.Replace("$AssemblyDescription$", ((AssemblyDescriptionAttribute)attr).Description);
            }

            helpString = helpString.TrimEnd(new char[] { '\r', '\n', });
            return helpString;
        }
        public CmdLineDefinition() {
            this.caseSensitiveCommandsField = false;
            this.caseSensitiveOptionsField = false;
            this.elevationRequiredField = false;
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
        [System.Xml.Serialization.XmlElementAttribute("Command")]
        public CommandType[] Command {
            get {
                return this.commandField;
            }
            set {
                this.commandField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("GlobalOption")]
        public OptionType[] GlobalOption {
            get {
                return this.globalOptionField;
            }
            set {
                this.globalOptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool CaseSensitiveCommands {
            get {
                return this.caseSensitiveCommandsField;
            }
            set {
                this.caseSensitiveCommandsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool CaseSensitiveOptions {
            get {
                return this.caseSensitiveOptionsField;
            }
            set {
                this.caseSensitiveOptionsField = value;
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
    }
    public abstract class CmdLineBase {

        internal static bool Exists(object[] check) {
            return (check != null && check.Length != 0);
        }

        internal static bool Exists(object check) {
            return check != null;
        }
    }
}
