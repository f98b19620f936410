/*
 * Maps between placeholder addresses of the form %Alias% and the real addresses they stand for, in
 * both directions. The table starts with StartPage pointing at the home URL and is then filled
 * from the host's reply to a "frontend.getaddressaliases" message, so Register must run before
 * lookups can find host aliases. GetAddress expands a placeholder, alone or followed by "/" or
 * "?", into its address. GetSystemIndependentAddress normalizes an address and replaces the
 * matching alias value with its placeholder. The Can... methods run the same tests but only report
 * whether a match exists. Alias names are compared case-insensitively.
 */
namespace DalreRel.Win.MenuApp.PlugIns
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using static draderex.Menu.Core.Foundation.PlugIn;
    using draderex.Menu.Core.Interfaces;

    /// <summary>
    /// 
    /// </summary>
    public class AddressAliasDirectory : IAddressAliasDirectory, IPlugIn, IPlugInManagerRegister
    {
        /// <summary>
        /// 
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, string> _aliases = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 
        /// </summary>
        public AddressAliasDirectory()
        {
        }

        /// <summary>
        /// 
        /// </summary>
        public void Register(IPlugInManager plugInManager)
        {
            // StartPage is added with Add; a host alias also named StartPage, in any case, later
            // overwrites it through the indexer rather than throwing.
            this._aliases.Add("StartPage", MdiParentForm.HomeUrl);

            ExternalEventData eventReceived;
            if (DRADEREXSessionProxy.SendExternalMessageWithResult(System.IntPtr.Zero, new ExternalEventData("frontend.getaddressaliases", Guid.NewGuid().ToString("b")), out eventReceived) && eventReceived != null)
            {
                // Every reply key other than the event name and event id is treated as an alias
                // name.
                foreach (string alias in eventReceived.Keys.Where(k => k != "event" && k != "eventid"))
                {
                    // Trailing slashes are removed before normalizing so prefix matching can add
                    // its own "/" separator; relative values are kept as given.
                    this._aliases[alias] = this._NormalizeAddress(((string)eventReceived[alias]).TrimEnd(new char[] { '/' }));
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool CanGetAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }
            // Exact match comes first: with alias Docs, "%docs%" matches.
            if (this._aliases.Any(a => string.Equals("%" + a.Key + "%", address, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }
            // A prefix match needs "/" or "?" right after the closing %, so "%Docs%/a" matches but
            // "%Docs%x" does not.
            if (this._aliases.Any(a => address.StartsWith("%" + a.Key + "%/", StringComparison.OrdinalIgnoreCase)
                || address.StartsWith("%" + a.Key + "%?", StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool CanGetSystemIndependentAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }
            var normalizedAddress = this._NormalizeAddress(address);
            // Stored alias values were normalized and trimmed of trailing slashes in Register, so
            // the input is normalized the same way before comparing.
            if (this._aliases.Any(a => string.Equals(a.Value, normalizedAddress, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }
            // Any matching alias is enough here; unlike GetSystemIndependentAddress, the length of
            // the value does not matter for a yes/no answer.
            if (this._aliases.Any(a => normalizedAddress.StartsWith(a.Value + "/", StringComparison.OrdinalIgnoreCase)
                || normalizedAddress.StartsWith(a.Value + "?", StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public string GetAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return address;
            }
            // FirstOrDefault on a dictionary yields a default pair with a null Key when nothing
            // matches, which is what the null check tests.
            var entry = this._aliases.FirstOrDefault(a => string.Equals("%" + a.Key + "%", address, StringComparison.OrdinalIgnoreCase));
            if (entry.Key != null)
            {
                return entry.Value;
            }
            var prefixEntry = this._aliases.FirstOrDefault(a => address.StartsWith("%" + a.Key + "%/", StringComparison.OrdinalIgnoreCase)
                || address.StartsWith("%" + a.Key + "%?", StringComparison.OrdinalIgnoreCase));
            if (prefixEntry.Key != null)
            {
                // Key.Length + 2 skips the alias and its two % signs but keeps the separator: for
                // alias Docs with value C:\Data, "%Docs%/a.txt" becomes "C:\Data/a.txt".
                return prefixEntry.Value + address.Substring(prefixEntry.Key.Length + 2);
            }
            return address;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public string GetSystemIndependentAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return address;
            }
            var normalizedAddress = this._NormalizeAddress(address);
            // An exact value match returns the bare placeholder with nothing appended.
            var entry = this._aliases.FirstOrDefault(a => string.Equals(a.Value, normalizedAddress, StringComparison.OrdinalIgnoreCase));
            if (entry.Key != null)
            {
                return "%" + entry.Key + "%";
            }
            var prefixEntry = this._aliases.Where(a => normalizedAddress.StartsWith(a.Value + "/", StringComparison.OrdinalIgnoreCase)
                || normalizedAddress.StartsWith(a.Value + "?", StringComparison.OrdinalIgnoreCase)).OrderByDescending(a => a.Value.Length).FirstOrDefault();
            if (prefixEntry.Key != null)
            {
                // The rest of the normalized address, starting at its "/" or "?", is appended
                // after the placeholder.
                return "%" + prefixEntry.Key + "%" + normalizedAddress.Substring(prefixEntry.Value.Length);
            }
            // When nothing matches, the original input is returned, not the normalized form.
            return address;
        }

        /// <summary>
        /// Unescapes the URL and converts file URL to local file path plus the URI query
        /// </summary>
        /// <param name="address"></param>
        /// <returns>
        /// Unescaped URL, without the file URL scheme. File URLs are converted to local file paths and have the URI query added again as needed.
        /// </returns>
        private string _NormalizeAddress(string address)
        {
            // Unescaping means an escaped sequence and its literal character compare equal, and
            // since alias values pass through here too, both sides of each comparison are in the
            // same form.
            address = Uri.UnescapeDataString(address);
            // Relative or malformed input is returned unescaped, without conversion.
            Uri uri;
            if (Uri.TryCreate(address, UriKind.Absolute, out uri) && uri.Scheme == "file")
            {
                // file path with query
                address = uri.LocalPath + uri.Query;
            }
            return address;
        }
    }
}
