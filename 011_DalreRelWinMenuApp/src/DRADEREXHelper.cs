using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using DalreRel.Win.MenuApp.Properties;
using DalreRel.Tools.Network;
using System.Windows.Forms;
using static draderex.Menu.Core.Foundation.PlugIn;
using DRADEREX.Win32;

namespace DalreRel.Win.MenuApp
{
    public static class DRADEREXHelper
    {
        #region DRADEREX protocol utility functions

        /// <summary>
        /// Only the prefix is checked, case-insensitively; a null url throws from StartsWith.
        /// </summary>
        public static bool IsDRADEREXLink( string url )
        {
            return
                url.StartsWith("draderex:", StringComparison.InvariantCultureIgnoreCase) ||
                url.StartsWith("amsdoc:", StringComparison.InvariantCultureIgnoreCase);
        }

        public static string StripDraderexProtocol(string url)
        {
            if (url.StartsWith("draderex://", StringComparison.InvariantCultureIgnoreCase))
            {
                return url.Substring(11);
            }
            else if (url.StartsWith("draderex:", StringComparison.InvariantCultureIgnoreCase))
            {
                return url.Substring(9);
            }
            else if (url.StartsWith("amsdoc:", StringComparison.InvariantCultureIgnoreCase))
            {
                return url.Substring(7);
            }
            return url;
        }

        public static string AddDraderexProtocol(string url)
        {
            if (url.StartsWith("draderex://", StringComparison.InvariantCultureIgnoreCase))
            {
                url = "draderex:" + url.Substring(11);
            }

            if (url.StartsWith("draderex:", StringComparison.InvariantCultureIgnoreCase))
            {
                return url;
            }

            if (url.StartsWith("amsdoc:", StringComparison.InvariantCultureIgnoreCase))
            {
                return url;
            }

            return "draderex:" + url;
        }

        public static string AddLinkParam(string url, string param, string value)
        {
            // Any earlier occurrence is removed first so the parameter appears once. The separator
            // is then '?' if none is left, else '&', e.g. svc?a=1 plus b=2 gives svc?a=1&b=2.
            // Values are inserted without escaping.
            url = RemoveLinkParam(url, param);
            if (url.IndexOf('?') < 0)
            {
                return String.Format("{0}?{1}={2}", url, param, value);
            }
            else
            {
                return String.Format("{0}&{1}={2}", url, param, value);
            }
        }

        public static string RemoveLinkParam(string url, string param)
        {
            // Only the first case-insensitive occurrence of the name is examined, and it is
            // removed only when it starts at index 2 or later directly after '?' or '&'.
            int ixParam = url.IndexOf(param, StringComparison.InvariantCultureIgnoreCase);
            if (ixParam > 1)
            {
                char prevChar = url[ixParam - 1];
                if (prevChar == '?' || prevChar == '&')
                {
                    // A middle parameter is cut up to and including its following '&'; a last one
                    // is cut together with the separator before it. For example, a?x=1&y=2 minus x
                    // gives a?y=2, minus y gives a?x=1, and svc?x=1 minus x gives svc with the '?'
                    // gone.
                    int ixNext = url.IndexOf('&', ixParam + 1);
                    if (ixNext >= 0)
                    {
                        return url.Substring(0, ixParam) + url.Substring(ixNext + 1);
                    }
                    else
                    {
                        return url.Substring(0, ixParam - 1);
                    }
                }
            }
            return url;
        }

        public static string StripAnyFilter(string url)
        {
            // Parsing drops the protocol prefix, and the rebuilt ident has none. Clearing
            // RecordIdent and removing the filter parameter leaves the name, the alias and the
            // other parameters, e.g. draderex:Svc.Tab.<guid>?filter=a&z=1 yields svc.tab?z=1.
            ServiceConfig serviceConfig = new ServiceConfig(url);
            serviceConfig.RecordIdent = Guid.Empty;
            serviceConfig.RemoveServiceParam("Filter");
            return serviceConfig.ServiceIdent;
        }

        /// <summary>
        /// Returns true when either non-empty ident names the same service and table alias as the
        /// request; record ids and parameters are not compared. If both idents are null or empty
        /// the result is false, and an ident that fails to parse throws from the ServiceConfig
        /// constructor.
        /// </summary>
        public static bool GetServiceConfigMatching( ServiceConfig urlRequested, string serviceIdent, string serviceIdent2 )
        {
            ServiceConfig scfg;

            //At least one ServiceIdent needs to be given:
            if (!String.IsNullOrEmpty(serviceIdent))
            {
                scfg = new ServiceConfig(serviceIdent);
                if (scfg.ServiceCompatibleWith(urlRequested))
                {
                    return true;
                }
            }
            if (!String.IsNullOrEmpty(serviceIdent2))
            {
                scfg = new ServiceConfig(serviceIdent2);
                if (scfg.ServiceCompatibleWith(urlRequested))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool GetServiceConfigMatching(ServiceConfig urlRequested, ServiceConfig serviceIdent)
        {
            if (serviceIdent.ServiceCompatibleWith(urlRequested))
            {
                return true;
            }
            return false;
        }

        #region ServiceConfig class

        /// <summary>
        /// Holds only the parsed parts, not the original text. After either constructor
        /// ServiceParams is non-null, which _BuildServiceIdent depends on.
        /// </summary>
        public sealed class ServiceConfig
        {
            string _serviceName;
            string _mainTableAlias;
            Guid _recordIdent;
            SortedDictionary<string, string> _serviceParams;

            #region Constructors

            public ServiceConfig( string serviceIdent )
            {
                this.ServiceIdent = DRADEREXHelper.StripDraderexProtocol(serviceIdent);
            }

            public ServiceConfig(string serviceName, string mainTableAlias, Guid recordIdent, IDictionary<string, string> serviceParams)
            {
                this.ServiceName = serviceName;
                this.MainTableAlias = mainTableAlias;
                this.RecordIdent = recordIdent;
                SetServiceParams(serviceParams);
            }

            #endregion

            #region Public properties

            public string ServiceIdent
            {
                get
                {
                    return _BuildServiceIdent();
                }

                set
                {
                    _ParseServiceIdent(value);
                }
            }

            public string ServiceName
            {
                get { return _serviceName; }
                set 
                {
                    // Empty input throws as well as null. Stored names are trimmed and lowercased,
                    // so names that differ only in case or outer spaces compare equal in
                    // ServiceCompatibleWith.
                    if (String.IsNullOrEmpty(value))
                    {
                        throw new ArgumentNullException("ServiceName");
                    }
                    _serviceName = value.Trim().ToLower();
                }
            }

            public string MainTableAlias
            {
                get { return _mainTableAlias; }
                // Null is stored as an empty string, so a missing alias and an empty one compare
                // equal.
                set { _mainTableAlias = (value ?? String.Empty).Trim().ToLower(); }
            }

            public Guid RecordIdent
            {
                get { return _recordIdent; }
                set { _recordIdent = value; }
            }

            public SortedDictionary<string, string> ServiceParams
            {
                get { return _serviceParams; }
            }

            #endregion

            #region Public methods

            /// <summary>
            /// Replaces the map with a fresh one keyed by lowercased names. Two input keys that
            /// differ only in case make Add throw, and null input gives an empty map.
            /// </summary>
            public void SetServiceParams(IDictionary<string, string> serviceParams)
            {
                _serviceParams = new SortedDictionary<string, string>();
                if (serviceParams != null)
                {
                    foreach (KeyValuePair<string, string> pair in serviceParams)
                    {
                        _serviceParams.Add(pair.Key.ToLower(), pair.Value);
                    }
                }
            }

            public override string ToString()
            {
                return this.ServiceIdent;
            }

            #endregion

            #region Public query methods

            public bool ServiceCompatibleWith(ServiceConfig config)
            {
                // Plain ordinal comparison is enough because both setters already trimmed and
                // lowercased these values.
                if (this.ServiceName != config.ServiceName)
                {
                    return false;
                }

                if (this.MainTableAlias != config.MainTableAlias)
                {
                    return false;
                }

                return true;
            }

            #endregion

            #region Private methods

            public void AddServiceParam(string paramName, string value)
            {
                if (_serviceParams == null)
                {
                    this.SetServiceParams(null);
                }
                // Add throws if the lowercased name is already present; the map is created first
                // if it is missing.
                _serviceParams.Add(paramName.ToLower(), value);
            }

            public void RemoveServiceParam(string paramName)
            {
                if (_serviceParams != null)
                {
                    _serviceParams.Remove(paramName.ToLower());
                }
            }

            /// <summary>
            /// Writes the name, then .alias if it is non-empty, then .guid in hyphenated D form if
            /// it is set. Parameters follow after '?' in sorted key order, joined by '&amp;', with
            /// null-valued keys written bare; the trailing '&amp;' is dropped by shortening the
            /// builder. E.g. svc, tab and params {b:2, a:null} give svc.tab?a&amp;b=2.
            /// </summary>
            string _BuildServiceIdent()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(this.ServiceName);
                if (!String.IsNullOrEmpty(this.MainTableAlias))
                {
                    sb.Append('.');
                    sb.Append(this.MainTableAlias);
                }
                if (this.RecordIdent != Guid.Empty)
                {
                    sb.Append('.');
                    sb.Append(this.RecordIdent.ToString("D"));
                }
                if (this.ServiceParams.Count > 0)
                {
                    sb.Append('?');
                    foreach (KeyValuePair<string, string> pair in this.ServiceParams)
                    {
                        if (pair.Value != null)
                        {
                            sb.AppendFormat("{0}={1}&", pair.Key, pair.Value);
                        }
                        else
                        {
                            sb.AppendFormat("{0}&", pair.Key);
                        }
                    }
                    sb.Length = sb.Length - 1;
                }
                return sb.ToString();
            }

            void _ParseServiceIdent( string serviceIdent )
            {
                if (String.IsNullOrEmpty(serviceIdent))
                {
                    throw new ArgumentNullException("serviceIdent");
                }

                // A leading '?' leaves no service name and is rejected; only the first '?'
                // separates the name part from the parameters.
                int ix = serviceIdent.IndexOf('?');
                if (ix == 0)
                {
                    throw new ArgumentException("ServiceIdent syntax error.", "serviceIdent");
                }
                if (ix < 0)
                {
                    this._ParseServiceIdentNaked(serviceIdent);
                    this.SetServiceParams(null);
                }
                else
                {
                    this._ParseServiceIdentNaked(serviceIdent.Substring(0, ix));
                    // With nothing after "?", the parameters are cleared.
                    if (serviceIdent.Length > ix + 1)
                    {
                        this._ParseServiceIdentParams(serviceIdent.Substring(ix + 1));
                    }
                    else
                    {
                        this.SetServiceParams(null);
                    }
                }
            }

            void _ParseServiceIdentNaked(string serviceIdentNaked)
            {
                if (String.IsNullOrEmpty(serviceIdentNaked))
                {
                    throw new ArgumentNullException("serviceIdentNaked");
                }

                // Up to three dot-separated parts map to name, alias and record Guid. Missing
                // parts reset the alias to empty and RecordIdent to Guid.Empty, so nothing is kept
                // from an earlier parse. More than three parts throws, and an empty first part
                // throws through the ServiceName setter.
                string[] parts = serviceIdentNaked.Split('.');
                int len = parts.Length;
                if (len > 3)
                {
                    throw new ArgumentException("ServiceIdent syntax error.", "serviceIdentNaked");
                }
                this.ServiceName = parts[0];
                if (len >= 2)
                {
                    this.MainTableAlias = parts[1];
                }
                else
                {
                    this.MainTableAlias = null;
                }
                if (len >= 3)
                {
                    string pkt = parts[2];
                    // A percent-escaped third part is unescaped before it is parsed as a Guid;
                    // text that is not a valid Guid makes the Guid constructor throw
                    // FormatException.
                    if (pkt.StartsWith("%"))
                    {
                        pkt = Uri.UnescapeDataString(pkt);
                    }
                    this.RecordIdent = new Guid(pkt);
                }
                else
                {
                    this.RecordIdent = Guid.Empty;
                }
            }

            void _ParseServiceIdentParams( string serviceIdentParams )
            {
                if (String.IsNullOrEmpty(serviceIdentParams))
                {
                    throw new ArgumentNullException("serviceIdentParams");
                }

                Dictionary<string, string> dict = new Dictionary<string, string>();

                // Pairs may be separated by '&' or ';', and a key from its value by '=' or ':'.
                // Keys are trimmed and lowercased, values only trimmed, and a pair with no
                // separator stores null, which _BuildServiceIdent writes as a bare key. A repeated
                // key, even one differing only in case, throws from Dictionary.Add.
                string[] pairs = serviceIdentParams.Split('&', ';');
                foreach (string pair in pairs)
                {
                    string[] parts = pair.Split('=', ':');
                    int len = parts.Length;
                    if( len > 2 )
                    {
                        throw new ArgumentException(String.Format(
                                "ServiceIdent syntax error. Invalid parameter '{0}' - multiple occurrences of '=' or ':' within parameter.",
                                parts[0].Trim().ToLower()), "serviceIdentParams");
                    }
                    else if (len == 2)
                    {
                        dict.Add(parts[0].Trim().ToLower(), parts[1].Trim());
                    }
                    else
                    {
                        dict.Add(parts[0].Trim().ToLower(), null);
                    }
                }

                this.SetServiceParams(dict);
            }
            #endregion
        }

        #endregion

        #endregion

        #region Resources

        /// <summary>
        /// Gets a bitmap from resources.
        /// </summary>
        /// <param name="resourceName">The name of the localized resource. *Do not* specify the localization here.</param>
        /// <param name="suffix">The suffix of the resource according to the use case.</param>
        public static Bitmap GetBitmapByString(string resourceName, string suffix)
        {
             // ResourceManager.GetObject returns null when no resource has the combined name, so
             // the method returns null then; a resource that is not a Bitmap makes the cast throw.
             // The lookup uses the culture set on the resources class.
             object resouceValue = Properties.Resources.ResourceManager.GetObject(resourceName + suffix, Properties.Resources.Culture);
             return (Bitmap)resouceValue;
        }

        #endregion
    }
}
