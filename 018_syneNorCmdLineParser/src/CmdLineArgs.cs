using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;

namespace syneNor.CmdLineParser
{
    /// <summary>
    /// Provide a collection of the parsed values that form a valid command line, that is an executable command and
    /// an associated collection of options.
    /// </summary>
    [Serializable()]
    public sealed class CmdLineArgs : Dictionary<string, object>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CmdLineArgs"/> class.
        /// </summary>
        /// <param name="command">The short name of the matched command.</param>
        /// <param name="elevationRequired"><c>true</c> if elevation is required to execute the command; otherwise, <c>false</c>.</param>
        /// <param name="commandArgs">The arguments associated with the command.</param>
        internal CmdLineArgs(string command, bool elevationRequired, Dictionary<string, object> commandArgs) : base(commandArgs)
        {
            // The dictionary holds command values keyed by their index name and options keyed by
            // their long name. Options that take no value are stored with a null value.
            Command = command;
            ElevationRequired = elevationRequired;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CmdLineArgs"/> class.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> of the instance.</param>
        /// <param name="context">The <see cref="StreamingContext"/> of the stream.</param>
        private CmdLineArgs(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The dictionary base restores the entries; Command and ElevationRequired must be read
            // back under the same names GetObjectData writes.
            if (info != null)
            {
                Command = info.GetString("Command");
                ElevationRequired = info.GetBoolean("ElevationRequired");
            }
        }

        /// <summary>
        /// Gets or sets the short name of the matched command.
        /// </summary>
        /// <value>The command associated with the options.</value>
        public string Command { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether elevation is required to execute the command.
        /// </summary>
        /// <value><c>true</c> if elevation is required to execute the command; otherwise, <c>false</c>.</value>
        public bool ElevationRequired { get; private set; }

        /// <summary>
        /// Return the value as type <typeparamref name="TValue"/>, for the specified command option name; or
        /// command value index name, that has an associated value.
        /// </summary>
        /// <typeparam name="TValue">The type of the referenced value.</typeparam>
        /// <param name="key">The command option name; or command value index name, that has an associated value.</param>
        /// <returns>The named command option, or command value as type <typeparamref name="TValue"/>.</returns>
        /// <exception cref="ArgumentException">If the <i>key</i> was not found.</exception>
        /// <exception cref="InvalidCastException">If cannot cast to the specified <i>TValue</i> type.</exception>
        public TValue GetValue<TValue>(string key)
        {
            if (!ContainsKey(key))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Properties.Resources.CmdLineArgs_KeyNotFound, key), nameof(key));
            }

            // A stored null fails the "is" test, so asking for a flag option that has no value
            // throws InvalidCastException here, even when TValue is a reference type.
            if (!(this[key] is TValue))
            {
                throw new InvalidCastException(string.Format(CultureInfo.CurrentCulture, Properties.Resources.CmdLineArgs_TypeMismatch, key, typeof(TValue).Name));
            }

            return (TValue)this[key];
        }

        /// <summary>
        /// Return the value as type <typeparamref name="TValue"/>, for the specified command option name; or
        /// command value index name, that has an associated value.
        /// </summary>
        /// <typeparam name="TValue">The type of the referenced value.</typeparam>
        /// <param name="key">The command option name; or command value index name, that has an associated value.</param>
        /// <returns>The named command option, or command value as type <typeparamref name="TValue"/>.</returns>
        /// <exception cref="InvalidCastException">If cannot cast to the specified <i>TValue</i> type.</exception>
        public TValue GetValueOrDefault<TValue>(string key)
        {
            // A missing key gives default(TValue), which is null for reference types and zero or
            // false for value types.
            return GetValueOrDefault<TValue>(key, default(TValue));
        }

        /// <summary>
        /// Return the value as type <typeparamref name="TValue"/>, for the specified command option name; or
        /// command value index name, or if it does not exist then the provided default value.
        /// </summary>
        /// <typeparam name="TValue">The type of the referenced value.</typeparam>
        /// <param name="key">The command option name; or command value index name, that has an associated value.</param>
        /// <param name="defaultValue">The default value if the <paramref name="key"/> is not found.</param>
        /// <returns>The named command option, or command value as type <typeparamref name="TValue"/>.</returns>
        /// <exception cref="InvalidCastException">If cannot cast to the specified <i>TValue</i> type.</exception>
        public TValue GetValueOrDefault<TValue>(string key, TValue defaultValue)
        {
            if (!ContainsKey(key))
            {
                return defaultValue;
            }

            // Only a missing key falls back to the default. A key that is present but holds null,
            // or a value of another type, throws instead.
            if (!(this[key] is TValue))
            {
                throw new InvalidCastException(string.Format(CultureInfo.CurrentCulture, Properties.Resources.CmdLineArgs_TypeMismatch, key, typeof(TValue).Name));
            }

            return (TValue)this[key];
        }

        /// <summary>
        /// Converts to string representation.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            string result = string.Empty;

            result += "Command: " + Command + "\r\n";

            result += "Values:\r\n";
            // Each entry is written on its own line with CRLF endings; a null value is shown as
            // "<null>" so flag options still appear.
            if (Count > 0)
            {
                foreach (string key in this.Keys)
                {
                    if (this[key] != null)
                    {
                        result += key + " - " + this[key].ToString() + "\r\n";
                    }
                    else
                    {
                        result += key + " - <null>\r\n";
                    }
                }
            }
            else
            {
                result += "<none>\r\n";
            }

            return result;
        }

        /// <summary>
        /// Gets object data for serialization.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data. </param>
        /// <param name="context">The <see cref="StreamingContext"/> for this serialization.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call writes the dictionary entries, then the two extra properties are added
            // under the names the serialization constructor reads.
            base.GetObjectData(info, context);
            if (info != null)
            {
                info.AddValue("Command", Command);
                info.AddValue("ElevationRequired", ElevationRequired);
            }
        }
    }
}
