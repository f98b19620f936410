using System;
using System.Text.RegularExpressions;

namespace DalreRel.Win.MenuApp.PlugIns.BrowserRules
{
	/// <summary>
	/// Parses one configured rule line and tests URIs against it. T is the result type a matching
	/// rule yields.
	/// </summary>
	public abstract class BrowserRuleBase<T>
	{
		public T Credential => _credential;
		protected abstract T Positive { get; }
		protected abstract T Negative { get; }
		protected abstract T Unknown { get; }

		/// <summary>
		/// The source, given as input, from which this rule is created.
		/// </summary>
		public string RuleRaw => _ruleRaw;
		/// <summary>
		/// A string representation of the pattern being used to 
		/// match URL's being navigated to.
		/// </summary>
		public string UriPattern => ToString();

		private T _credential;
		private string _host;
		private Regex _hostRegEx;
		private Regex _nativeRegEx;
		private string _path;
		private Regex _pathRegEx;
		private string _ruleRaw;
		private string _scheme;
		private Regex _schemeRegEx;

		/// <summary>
		/// The first character is always consumed as the sign, even when it is neither "+" nor "-".
		/// So "example.com" becomes the host "xample.com" with an Unknown credential.
		/// </summary>
		internal void Create(string rule)
		{
			_ruleRaw = rule;
			// A one-character rule would leave nothing after the sign is removed.
			if (rule.Length < 2)
				throw new ArgumentException("The T rule '" + rule + "' is not valid and will be ignored.");

			if (rule.StartsWith("+"))
				_credential = Positive;
			else if (rule.StartsWith("-"))
				_credential = Negative;
			else
				_credential = Unknown;

			var strippedRule = rule.Substring(1).Trim();
			// Native regex support
			// We support native regex by allowing, additionally to the general rule syntax, to define a 
			// regex pattern in the rule that will be completely matched against the uri. If this
			// pattern exists (detected via startswith ^ and endswith $) we create native regex and
			// use this instead of the defined domain rule.
			// Be aware, that native regex can only be used to match the whole raw url. This applies no changes to the native source (e.g. convert backets). 
			if (strippedRule.StartsWith("^") && strippedRule.EndsWith("$"))
			{
				_nativeRegEx = new Regex(strippedRule, RegexOptions.IgnoreCase);
			}
			else
			{
				int i;
				// Extract scheme from rule
				if ((i = strippedRule.IndexOf("://")) > -1)
				{
					_scheme = strippedRule.Substring(0, i).ToLower();
					strippedRule = strippedRule.Substring(i + 3); // remove scheme + ://
				}
				else
				{
					_scheme = "*";
				}

				// Extract host from rule
				if (strippedRule.Length == 0)
					throw new ArgumentException("The T rule '" + rule + "' is not valid and will be ignored. No hostname (or wildcard for hostname) for this rule defined.");

				if ((i = strippedRule.IndexOf("/")) > -1)
				{
					_host = strippedRule.Substring(0, i).ToLower();
					// A trailing lone slash counts as "any path", so "+host/" behaves the same as
					// "+host".
					if (strippedRule.Length > i + 1)
						_path = strippedRule.Substring(i).ToLower();
					else
						_path = "*";
				}
				else
				{
					_host = strippedRule.ToLower();
					_path = "*";
				}

				_schemeRegEx = _CreateRegexPattern(_scheme);
				_hostRegEx = _CreateRegexPattern(_host);
				_pathRegEx = _CreateRegexPattern(_path);
			}
		}

		/// <summary>
		/// All configured parts must match. Parts set to "*" are skipped rather than run as a
		/// regex.
		/// </summary>
		public bool IsMatch(Uri uri)
		{
			if (_nativeRegEx != null)
				return _nativeRegEx.IsMatch(uri.AbsoluteUri);

			if (_scheme != "*")
			{
				if (!_schemeRegEx.IsMatch(uri.Scheme))
					return false;
			}

			if (_host != "*")
			{
				if (!_hostRegEx.IsMatch(uri.Host))
					return false;
			}

			// The query is part of the compared text, so a path rule such as "/app" does not match
			// "/app?x=1". A rule that ends in "*" is needed for that.
			string pathAndQuery = uri.PathAndQuery.ToLower();
			if (pathAndQuery.Length > 0 && !pathAndQuery.StartsWith("/"))
				pathAndQuery = "/" + pathAndQuery;

			if (_path != "*")
			{
				if (!_pathRegEx.IsMatch(pathAndQuery))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Return a string representation of the T rule's pattern.
		/// </summary>
		/// <returns>The rule's pattern e.g. "https://*.example.com/*"</returns>
		public override string ToString()
		{
			string str = _nativeRegEx?.ToString();
			if (str == null)
				str = String.Format("{0}://{1}{2}", _scheme, _host, (_path == "*" ? "/*" : _path));
			return str;
		}

		/// <summary>
		/// Converts the given string to a regular expression, replacing security and common characters
		/// with escaped versions. 
		/// </summary>
		/// <param name="pattern">The text to find/parse into a regular expression</param>
		/// <returns>A regular expression pattern</returns>
		private Regex _CreateRegexPattern(string pattern)
		{
			// Common authority is escaped first.
			pattern = pattern.Replace(".", "\\.");
			pattern = pattern.Replace("(", "\\(");
			pattern = pattern.Replace(")", "\\)");

			// These can be used in URL without escaping, 
			// but we check for escaped characters in the event
			// a user updates the lists.
			pattern = pattern.Replace("{", "(\\{|%7B|%7b)");
			pattern = pattern.Replace("}", "(\\}|%7D|%7d)");
			pattern = pattern.Replace("[", "(\\[|%5B|%5b)");
			pattern = pattern.Replace("]", "(\\]|%5D|%5d)");
			pattern = pattern.Replace("+", "\\+");
			pattern = pattern.Replace("?", "\\?");

			pattern = pattern.Replace(" ", "(\\s|%20)");
			// wildcards are alllowed in our T
			pattern = pattern.Replace("*", "(.)*");

			// The IgnoreCase options allows writers sloppy rules, and you must 
			// _always_ expect users to have sloppy URL's.
			return new Regex(
				String.Format("^{0}$", pattern),
				RegexOptions.IgnoreCase
			);
		}
	}
}
