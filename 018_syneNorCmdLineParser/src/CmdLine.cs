using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace syneNor.CmdLineParser
{
    /// <summary>
    /// Provide a command line parser.
    /// </summary>
    public class CmdLine : Internal.CmdLineBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CmdLine"/> class.
        /// </summary>
        private CmdLine(Internal.CmdLineDefinition cmdLineDefinition)
        {
            this.CmdLineDefinition = cmdLineDefinition;
        }

        /// <summary>
        /// Create a new instance of the <see cref="CmdLine"/> parser.
        /// </summary>
        /// <param name="xmlConfig">The XML configuration.</param>
        /// <returns>A new instance of the <see cref="CmdLine"/> class.</returns>
        public static CmdLine Create(TextReader xmlConfig)
        {
            // A CmdLineDefinition is deserialized through a reader that validates against the
            // embedded schema, so an invalid configuration fails while it is being read, not later
            // during parsing.
            XmlSerializer serializer = new XmlSerializer(typeof(Internal.CmdLineDefinition));

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.Schemas.Add(CmdLine.Schema);
            settings.ValidationType = ValidationType.Schema;
            // None turns off inline schemas, schema-location hints and validation warnings, so
            // only the embedded schema is used.
            settings.ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.None;

            using (XmlReader reader = XmlReader.Create(XmlReader.Create(xmlConfig), settings))
            {
                return new CmdLine((Internal.CmdLineDefinition)serializer.Deserialize(reader));
            }
        }

        /// <summary>
        /// Create a new instance of the <see cref="CmdLine"/> parser.
        /// </summary>
        /// <param name="xmlConfig">The XML configuration.</param>
        /// <returns>A new instance of the <see cref="CmdLine"/> class.</returns>
        public static CmdLine Create(Stream xmlConfig)
        {
            // The StreamReader is never disposed here, so the caller's stream stays open.
            return CmdLine.Create(new StreamReader(xmlConfig));
        }

        /// <summary>
        /// Create a new instance of the <see cref="CmdLine"/> parser.
        /// </summary>
        /// <param name="xmlConfig">The XML configuration.</param>
        /// <returns>A new instance of the <see cref="CmdLine"/> class.</returns>
        public static CmdLine Create(string xmlConfig)
        {
            using (StringReader reader = new StringReader(xmlConfig))
            {
                return CmdLine.Create((TextReader)reader);
            }
        }

        /// <summary>
        /// Gets the schema for XML configuration for the command line parser.
        /// </summary>
        /// <value>The <see cref="XmlSchema" />.</value>
        /// <exception cref="IOException">If a problem reading the assembly manifest of the schema resource.</exception>
        public static XmlSchema Schema
        {
            get
            {
                Assembly assm = Assembly.GetAssembly(typeof(CmdLine));
                // The resource name must match the assembly's embedded schema name exactly. A
                // missing resource gives a null stream, which XmlSchema.Read does not accept.
                Stream stream = assm.GetManifestResourceStream("syneNor.CmdLineParser.CmdLineSyntax.xsd");

                return XmlSchema.Read(stream, null);
            }
        }

        /// <summary>
        /// Gets or sets the definition of the command line from the XML configuration document.
        /// </summary>
        /// <value>The command line definition.</value>
        private Internal.CmdLineDefinition CmdLineDefinition { get; set; }

        /// <summary>
        /// Renders a string containing the summary help for the configured commands and options.
        /// </summary>
        /// <returns>Summary help for the commands and options.</returns>
        public string RenderHelp()
        {
            return this.CmdLineDefinition.RenderHelp(null);
        }

        /// <summary>
        /// Renders a string containing detailed help for the specified command and options.
        /// </summary>
        /// <param name="commandDetail">The command to provide detailed help on; or null to provide all the summary help.</param>
        /// <returns>Detailed help for the command and options.</returns>
        public string RenderHelp(string commandDetail)
        {
            return this.CmdLineDefinition.RenderHelp(commandDetail);
        }

        /// <summary>
        /// Parse the provided command line parameters.
        /// </summary>
        /// <param name="args">The command line parameters.</param>
        /// <returns>A <see cref="CmdLineArgs"/> instance containing the parsed command and the collection of associated options.</returns>
        public CmdLineArgs Parse(string[] args)
        {
            // The process name is put first because SplitCommandLine always drops the first token,
            // treating it as the executable.
            string commandLine = string.Format(System.Globalization.CultureInfo.CurrentCulture, "\"{0}\"", System.Diagnostics.Process.GetCurrentProcess().ProcessName);
            if ((args != null) && (args.Length > 0))
            {
                foreach (string arg in args)
                {
                    if (!string.IsNullOrEmpty(commandLine))
                    {
                        commandLine += " ";
                    }

                    // Only arguments that contain a space are re-quoted. Embedded quotes are
                    // passed through unchanged, so a value with both can split differently from
                    // the original args.
                    if (arg.IndexOf(" ", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        commandLine += "\"" + arg + "\"";
                    }
                    else
                    {
                        commandLine += arg;
                    }
                }
            }

            return this.Parse(commandLine);
        }

        /// <summary>
        /// Parse the provided command line parameters.
        /// </summary>
        /// <param name="commandLine">The command line parameters.</param>
        /// <returns>A <see cref="CmdLineArgs"/> instance containing the parsed command and the collection of associated options.</returns>
        public CmdLineArgs Parse(string commandLine)
        {
            // This overload defaults to Lax, whereas CmdLineApp.Start defaults to Strict.
            return this.Parse(commandLine, ParserMode.Lax);
        }

        /// <summary>
        /// Parse the provided command line parameters.
        /// </summary>
        /// <param name="commandLine">The command line parameters.</param>
        /// <param name="mode">The parsing mode.</param>
        /// <returns>A <see cref="CmdLineArgs"/> instance containing the parsed command and the collection of associated options.</returns>
        public CmdLineArgs Parse(string commandLine, ParserMode mode)
        {
            if (commandLine == null)
            {
                throw new ArgumentNullException(nameof(commandLine));
            }

            string[] args = SplitCommandLine(commandLine);

            int argsOffset = 0;
            Internal.CommandType command = null;
            // With more than one defined command, the first token must name one. With a single
            // command, no command name is expected, and every token goes to that command.
            if (this.CmdLineDefinition.Command.Length > 1)
            {
                if (!Internal.CmdLineBase.Exists(args))
                {
                    throw new CmdLineParserException(Properties.Resources.Parser_NoCommandsFound);
                }

                command = this.CmdLineDefinition.FindCommand(args[0]);
                argsOffset = 1;

                if (!Internal.CmdLineBase.Exists(command))
                {
                    throw new CmdLineParserException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Parser_UnkownCommand, args[0]));
                }
            }
            else
            {
                command = this.CmdLineDefinition.Command[0];
            }

            System.Collections.Generic.Dictionary<string, object> parsedOptions = new System.Collections.Generic.Dictionary<string, object>();

            // process mandatory command values
            if (Internal.CmdLineBase.Exists(command.MandatoryValue))
            {
                // Example: 2 mandatory values after a command name with 2 tokens in total: 2 + 1 -
                // 2 = 1 value reported as missing.
                if (command.MandatoryValue.Length + argsOffset > args.Length)
                {
                    throw new CmdLineParserException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Parser_MissingMandatoryValues, command.MandatoryValue.Length + argsOffset - args.Length), command.LongName);
                }

                for (int mandatoryValue = 0; mandatoryValue < command.MandatoryValue.Length; mandatoryValue++)
                {
                    Internal.CommandValueType commandValue = command.MandatoryValue[mandatoryValue];
                    string arg = args[argsOffset + mandatoryValue];

                    if (!Internal.CommandType.IsCommandValue(arg))
                    {
                        throw new CmdLineParserException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Parser_MissingMandatoryCommandValue, mandatoryValue + 1, arg, commandValue.DisplayName ?? commandValue.Type.ToString()), command.LongName);
                    }

                    if (!Internal.OptionValueType.CheckType(this.CmdLineDefinition, arg, commandValue.Type))
                    {
                        throw new CmdLineParserException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Parser_CommandValueDoesNotMatchType, mandatoryValue + 1, commandValue.DisplayName ?? commandValue.Type.ToString(), arg), command.LongName);
                    }

                    parsedOptions.Add(commandValue.IndexName, Internal.OptionValueType.ConvertType(this.CmdLineDefinition, arg, commandValue.Type));
                }

                argsOffset += command.MandatoryValue.Length;
            }

            // process optional command values
            if (Internal.CmdLineBase.Exists(command.OptionalValue) && (args.Length > argsOffset))
            {
                int count = Math.Min(command.OptionalValue.Length, args.Length - argsOffset);
                int optionalValue;
                for (optionalValue = 0; optionalValue < count; optionalValue++)
                {
                    Internal.CommandValueType commandValue = command.OptionalValue[optionalValue];
                    string arg = args[argsOffset + optionalValue];

                    // Optional values are taken in order until the first token that is not a
                    // command value. Later optional values can only be given if all earlier ones
                    // are.
                    if (!Internal.CommandType.IsCommandValue(arg))
                    {
                        break;
                    }

                    if (!Internal.OptionValueType.CheckType(this.CmdLineDefinition, arg, commandValue.Type))
                    {
                        // This message uses DisplayType, while the mandatory path uses DisplayName
                        // or falls back to the type name.
                        throw new CmdLineParserException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Parser_CommandValueDoesNotMatchType, optionalValue + 1, commandValue.DisplayType, arg), command.LongName);
                    }

                    parsedOptions.Add(commandValue.IndexName, Internal.OptionValueType.ConvertType(this.CmdLineDefinition, arg, commandValue.Type));
                }

                // After a break, optionalValue counts only the values actually consumed, so the
                // offset points at the first option.
                argsOffset += optionalValue;
            }

            // With no command options and no usable global options, any leftover token is an error
            // in both modes.
            if (!Internal.CmdLineBase.Exists(command.CommandOption) && (command.IgnoreGlobalOptions || !Internal.CmdLineBase.Exists(this.CmdLineDefinition.GlobalOption)))
            {
                if (args.Length > argsOffset)
                {
                    throw new CmdLineParserException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Parser_UnexpectedArgument, args[argsOffset]), command.LongName);
                }

                return new CmdLineArgs(command.LongName, this.CmdLineDefinition.ElevationRequired || command.ElevationRequired, parsedOptions);
            }

            // combine known command options and global options
            Internal.IOptionType[] commandOptions;
            if (!Internal.CmdLineBase.Exists(command.CommandOption))
            {
                commandOptions = this.CmdLineDefinition.GlobalOption;
            }
            else if (!Internal.CmdLineBase.Exists(this.CmdLineDefinition.GlobalOption))
            {
                commandOptions = command.CommandOption;
            }
            else
            {
                // Command options are placed before global options, so FindOption presumably sees
                // a command option before a global one with the same name.
                commandOptions = new Internal.IOptionType[command.CommandOption.Length + this.CmdLineDefinition.GlobalOption.Length];

                Array.Copy(command.CommandOption, commandOptions, command.CommandOption.Length);
                Array.Copy(this.CmdLineDefinition.GlobalOption, 0, commandOptions, command.CommandOption.Length, this.CmdLineDefinition.GlobalOption.Length);
            }

            // process the command options
            if (args.Length > argsOffset)
            {
                for (int newOption = 0; newOption < (args.Length - argsOffset); newOption++)
                {
                    string arg = args[argsOffset + newOption];

                    if (!Internal.OptionType.IsOption(arg))
                    {
                        // In Lax mode, stray values, unknown options and repeated options are
                        // skipped without error. Type mismatches still throw in both modes.
                        if (mode == ParserMode.Strict)
                        {
                            throw new CmdLineParserException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Parser_CommandValueWhereOptionExpected, arg), command.LongName);
                        }
                        else
                        {
                            continue;
                        }
                    }

                    string optionName = Internal.OptionType.GetOptionName(arg);
                    string optionValue = Internal.OptionType.GetOptionValue(arg);

                    Internal.OptionType matchOption = this.CmdLineDefinition.FindOption(commandOptions, optionName);
                    if (!Exists(matchOption))
                    {
                        if (mode == ParserMode.Strict)
                        {
                            throw new CmdLineParserException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Parser_UnknownCommandOption, arg), command.LongName);
                        }
                        else
                        {
                            continue;
                        }
                    }

                    // The duplicate check uses the long name, under which the option is stored,
                    // so a repeat typed under any of its names is caught here.
                    if (parsedOptions.ContainsKey(matchOption.LongName))
                    {
                        if (mode == ParserMode.Strict)
                        {
                            throw new CmdLineParserException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Parser_CommandOptionOccursMultipleTimes, optionName), command.LongName);
                        }
                        else
                        {
                            continue;
                        }
                    }

                    if (Exists(matchOption.Value))
                    {
                        if (!Internal.OptionValueType.CheckType(this.CmdLineDefinition, optionValue, matchOption.Value.Type))
                        {
                            throw new CmdLineParserException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Parser_CommandOptionDoesNotMatchType, optionName, matchOption.Value.Type, optionValue), command.LongName);
                        }

                        parsedOptions.Add(matchOption.LongName, Internal.OptionValueType.ConvertType(this.CmdLineDefinition, optionValue, matchOption.Value.Type));
                    }
                    else
                    {
                        // A flag option without a value is recorded as present with a null value;
                        // validation below checks only whether the key is there.
                        parsedOptions.Add(matchOption.LongName, null);
                    }
                }
            }

            // validate that mandatory options are present, and that certain options are mutually exclusive
            foreach (Internal.IOptionType option in commandOptions)
            {
                try
                {
                    ValidateOption(parsedOptions, option);
                }
                catch (CmdLineParserException ex)
                {
                    // The inner message is wrapped, and the command name is attached so callers
                    // can show help for that command.
                    throw new CmdLineParserException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Parser_FailedValidatingOption, ex.Message), command.LongName);
                }
            }

            return new CmdLineArgs(command.LongName, this.CmdLineDefinition.ElevationRequired || command.ElevationRequired, parsedOptions);
        }

        /// <summary>
        /// Splits the command line provided argument into a command and option collection.
        /// </summary>
        /// <param name="commandLine">The command line.</param>
        /// <returns>An array of strings where the first is the command, and each subsequent one is a command option.</returns>
        /// <exception cref="ArgumentNullException">If the provided <b>commandline</b> is null.</exception>
        private static string[] SplitCommandLine(string commandLine)
        {
            if (commandLine == null)
            {
                throw new ArgumentNullException(nameof(commandLine));
            }

            var args = new System.Collections.Generic.List<string>();
            while (commandLine.Length > 0)
            {
                // Trimming at the top of each pass removes the space left in front of the
                // remainder by the Substring(space) calls below.
                commandLine = commandLine.Trim();
                if (commandLine.StartsWith("/", StringComparison.OrdinalIgnoreCase) || commandLine.StartsWith("-", StringComparison.OrdinalIgnoreCase))
                {
                    // considered a parameter for the current command, or global command if none provided
                    int colon = commandLine.IndexOf(":", StringComparison.OrdinalIgnoreCase);
                    int space = commandLine.IndexOf(" ", StringComparison.OrdinalIgnoreCase);
                    if (space > -1)
                    {
                        // a space has been provided
                        if ((colon > -1) && (colon < space) && (commandLine.Length >= colon) && (commandLine[colon + 1] == '"'))
                        {
                            int terminator = commandLine.IndexOf("\"", colon + 2, StringComparison.OrdinalIgnoreCase);
                            if (terminator > -1)
                            {
                                args.Add(commandLine.Substring(0, colon + 1) + commandLine.Substring(colon + 2, terminator - colon - 2));
                                if (commandLine.Length > terminator + 1)
                                {
                                    // Skipping terminator + 2 also drops the character after the
                                    // closing quote, which is assumed to be a separator.
                                    commandLine = commandLine.Substring(terminator + 2);
                                }
                                else
                                {
                                    commandLine = string.Empty;
                                }
                            }
                            else
                            {
                                // assume they just want the remainder of the input to be included
                                args.Add(commandLine.Substring(1));
                                commandLine = string.Empty;
                            }
                        }
                        else
                        {
                            // assume that we just split on the space
                            args.Add(commandLine.Substring(0, space));
                            commandLine = commandLine.Substring(space);
                        }
                    }
                    else
                    {
                        // assume that they just want the remainder of the input to be included
                        if ((colon > -1) && (commandLine.Length > colon + 1) && (commandLine[colon + 1] == '"'))
                        {
                            // Only the opening quote after the colon is removed, plus a trailing
                            // quote if there is one. A value with no closing quote is kept to the
                            // end of the input.
                            commandLine = commandLine.Substring(0, colon + 1) + commandLine.Substring(colon + 2);
                            if (commandLine.EndsWith("\""))
                            {
                                commandLine = commandLine.Substring(0, commandLine.Length - 1);
                            }
                        }

                        args.Add(commandLine);
                        commandLine = string.Empty;
                    }
                }
                else if (commandLine.StartsWith("\"", StringComparison.OrdinalIgnoreCase))
                {
                    if (commandLine.Length > 1)
                    {
                        // extract the quoted command
                        int terminator = commandLine.IndexOf("\"", 1, StringComparison.OrdinalIgnoreCase);
                        if (terminator > -1)
                        {
                            // A quoted token such as the quoted process name becomes one token
                            // without its quotes, even when it contains spaces.
                            args.Add(commandLine.Substring(1, terminator - 1));
                            if (commandLine.Length > terminator)
                            {
                                commandLine = commandLine.Substring(terminator + 1);
                            }
                            else
                            {
                                commandLine = string.Empty;
                            }
                        }
                        else
                        {
                            // assume that they just want the remainder of the input to be included
                            args.Add(commandLine.Substring(1));
                            commandLine = string.Empty;
                        }
                    }
                    else
                    {
                        commandLine = string.Empty;
                    }
                }
                else
                {
                    int space = commandLine.IndexOf(" ", StringComparison.OrdinalIgnoreCase);
                    if (space > -1)
                    {
                        // assume that we just split on the space
                        args.Add(commandLine.Substring(0, space));
                        commandLine = commandLine.Substring(space);
                    }
                    else
                    {
                        // assume that they just want the remainder of the input to be included
                        args.Add(commandLine);
                        commandLine = string.Empty;
                    }
                }
            }

            // The first token is taken to be the executable and is always dropped, so callers must
            // put it in front of the actual arguments.
            if (args.Count > 0)
            {
                args.RemoveAt(0);
            }

            return args.ToArray();
        }

        /// <summary>
        /// Validates that command options are not missing, and are mutually inclusive/exclusive.
        /// </summary>
        /// <param name="options">The collection of command options.</param>
        /// <param name="check">The command option to check.</param>
        /// <exception cref="CmdLineParserException">If a problem encountered in the options (e.g. missing required option, duplicate option, incompatible options).</exception>
        private void ValidateOption(System.Collections.Generic.Dictionary<string, object> options, Internal.IOptionType check)
        {
            // An exact type test is used: a plain OptionType is validated directly, and any other
            // IOptionType is treated as an OptionChoiceType group.
            if (check.GetType() == typeof(Internal.OptionType))
            {
                Internal.OptionType option = (Internal.OptionType)check;

                // check the option is present
                if (!options.ContainsKey(option.LongName))
                {
                    if (option.Mandatory)
                    {
                        throw new CmdLineParserException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Parser_MissingMandatoryCommandOption, option.LongName));
                    }
                    else
                    {
                        return;
                    }
                }

                // check the required options are present
                if (Internal.CmdLineBase.Exists(option.RequiredOptions))
                {
                    // Required and excluded option names are looked up against the dictionary
                    // keys, which are long names and command value index names.
                    foreach (string requiredOption in option.RequiredOptions)
                    {
                        if (!options.ContainsKey(requiredOption))
                        {
                            throw new CmdLineParserException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Parser_MissingRequiredCommandOption, option.LongName, requiredOption));
                        }
                    }
                }

                // check the co-options are not present
                if (Internal.CmdLineBase.Exists(option.ImproperOptions))
                {
                    foreach (string improperOption in option.ImproperOptions)
                    {
                        if (options.ContainsKey(improperOption))
                        {
                            throw new CmdLineParserException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Parser_ImproperCommandCoOption, option.LongName, improperOption));
                        }
                    }
                }
            }
            else
            {
                Internal.OptionChoiceType choice = (Internal.OptionChoiceType)check;

                // Only the first member of the group that is present is validated. Any other
                // member that is also present makes the group fail as mutually exclusive.
                foreach (Internal.OptionType option in choice.Option)
                {
                    if (options.ContainsKey(option.LongName))
                    {
                        ValidateOption(options, option);

                        // check for co-options that should not be present
                        foreach (Internal.OptionType altOption in choice.Option)
                        {
                            if ((!object.ReferenceEquals(altOption, option)) && (options.ContainsKey(altOption.LongName)))
                            {
                                throw new CmdLineParserException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Parser_ImproperCommandCoOption, option.LongName, altOption.LongName));
                            }
                        }

                        return;
                    }
                }

                // No member is present. The error lists every choice as '-name' only when the
                // group is mandatory; otherwise an empty group is accepted.
                if (choice.Mandatory)
                {
                    // Example: choices a and b produce "'-a', '-b'".
                    string choices = string.Empty;
                    for (int count = 0; count < choice.Option.Length; count++)
                    {
                        choices += (count == 0 ? string.Empty : ", ");
                        choices += "'-" + choice.Option[count].LongName + "'";
                    }

                    throw new CmdLineParserException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.Parser_MissingMandantoryCommandOptionChoice, choices));
                }
            }
        }
    }
}
