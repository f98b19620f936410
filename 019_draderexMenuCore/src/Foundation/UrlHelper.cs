/*
 * Splits a URL's query into a case-insensitive name/value dictionary and compares two URLs
 * loosely, ignoring case, file: prefixes, backslash versus slash and space versus %20, and
 * optionally the query.
 */
using System;
using System.Collections.Generic;

namespace draderex.Menu.Core.Foundation
{
    public static class UrlHelper
    {
        /// <summary>
        /// Retrieves a dictionary of parameters based on the passed in URL
        /// </summary>
        /// <param name="url">The URL to retrieve the parameters of</param>
        /// <returns>A dictionary of parameters</returns>
        public static IDictionary<string, string> GetParameters(string url)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

            if (!string.IsNullOrEmpty(url) && url.Contains("?"))
            {
                // Only the first ? splits; "page?a=1&b&c=x=y" yields a="1", b=null and c="x=y".
                // Values are not URL-decoded, and a repeated name keeps its last value.
                var urlSplit = url.Split(new[] { '?' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (urlSplit.Length > 1)
                {
                    var parameterSplit = urlSplit[1].Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var parameter in parameterSplit)
                    {
                        // RemoveEmptyEntries drops an empty value, so "a=" stores a with null just
                        // like a bare "a".
                        var valueSplit = parameter.Split(new[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
                        if (valueSplit.Length == 1)
                        {
                            parameters[valueSplit[0]] = null;
                        }
                        else
                        {
                            parameters[valueSplit[0]] = valueSplit[1];
                        }
                    }
                }
            }

            return parameters;
        }

        /// <summary>
        /// Evaluates two urls for beeing equal.
        /// The method suppress the file:/// protocol to obtain a better comparison result.
        /// </summary>
        public static bool UrlEquals(string url1, string url2, bool ignoreParameters)
        {
            if ((string.IsNullOrEmpty(url1) && !string.IsNullOrEmpty(url2)) || (!string.IsNullOrEmpty(url1) && string.IsNullOrEmpty(url2)))
            {
                return false;
            }
            // Both null or empty count as equal; exactly one empty was already rejected above.
            if (string.IsNullOrEmpty(url1))
            {
                return true;
            }
            if (url1.StartsWith("file:///", StringComparison.InvariantCultureIgnoreCase))
            {
                url1 = url1.Substring(8);
            }
            if (url2.StartsWith("file:///", StringComparison.InvariantCultureIgnoreCase))
            {
                url2 = url2.Substring(8);
            }
            if (url1.StartsWith("file://", StringComparison.InvariantCultureIgnoreCase))
            {
                url1 = url1.Substring(5);
            }
            if (url2.StartsWith("file://", StringComparison.InvariantCultureIgnoreCase))
            {
                url2 = url2.Substring(5);
            }
            url1 = url1.Replace('\\', '/').Replace(" ", "%20");
            url2 = url2.Replace('\\', '/').Replace(" ", "%20");
            if (ignoreParameters)
            {
                if (url1.Contains("?"))
                {
                    // Everything from the first ? onward is dropped before comparing.
                    url1 = url1.Substring(0, url1.IndexOf("?"));
                }
                if (url2.Contains("?"))
                {
                    url2 = url2.Substring(0, url2.IndexOf("?"));
                }
            }
            return string.Equals(url1, url2, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
