namespace syneNor.CmdLineParser
{
    /// <summary>
    /// Provide extension methods for the <see cref="CmdLineArgs" /> class.
    /// </summary>
    public static class CmdLineArgsExtensions
    {
        /// <summary>
        /// Return the value of type <typeparamref name="T"/> for the specified command option name; or
        /// command value index name.
        /// </summary>
        /// <typeparam name="T">The type of the value to return.</typeparam>
        /// <param name="args">The command line arguments.</param>
        /// <param name="parameterName">The command option name; or command value index name, that has an associated value.</param>
        /// <returns>The value for the <paramref name="parameterName"/> if it exists, or the default value
        /// for the <typeparamref name="T"/> type if not.</returns>
        public static T ExtractOptionalParameter<T>(this CmdLineArgs args, string parameterName)
        {
            // Without this check, a null args would only fail later, inside the overload below.
            if (args == null)
            {
                throw new System.ArgumentNullException(nameof(args));
            }

            return args.ExtractOptionalParameter<T>(parameterName, default(T));
        }

        /// <summary>
        /// Return the value of type <typeparamref name="T"/> for the specified command option name; or
        /// command value index name.
        /// </summary>
        /// <typeparam name="T">The type of the value to return.</typeparam>
        /// <param name="args">The command line arguments.</param>
        /// <param name="parameterName">The command option name; or command value index name, that has an associated value.</param>
        /// <param name="defaultValue">The default value if the <paramref name="parameterName"/> is not found.</param>
        /// <returns>The value for the <paramref name="parameterName"/> if it exists, or the provided default value (<paramref name="defaultValue"/>
        /// if not.</returns>
        public static T ExtractOptionalParameter<T>(this CmdLineArgs args, string parameterName, T defaultValue)
        {
            if (args == null)
            {
                throw new System.ArgumentNullException(nameof(args));
            }

            // A missing name gives the default. A present name is cast directly, so a null stored
            // for a flag option throws NullReferenceException when T is a value type, and a value
            // of the wrong type throws InvalidCastException.
            if (!args.ContainsKey(parameterName))
            {
                return defaultValue;
            }

            return (T)(args[parameterName]);
        }
    }
}
