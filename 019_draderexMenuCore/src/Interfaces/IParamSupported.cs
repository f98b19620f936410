namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Plugin interface for accessing configuration parameters.
    /// </summary>
    public interface IParamSupported : IPlugIn
    {
        /// <summary>
        /// Determines whether a configuration parameterp is set.
        /// </summary>
        /// <param name="param">The parameter name.</param>
        /// <returns><c>true</c> if set, otherwise <c>false</c>.</returns>
        bool ContainsParam(string param);

        /// <summary>
        /// Gets the value a of a configuration parameter.
        /// </summary>
        /// <param name="param">The parameter name.</param>
        /// <param name="defaultValue">The value to be returned if the parameter is not set.</param>
        /// <returns></returns>
        string GetParam(string param, string defaultValue);
    }
}
