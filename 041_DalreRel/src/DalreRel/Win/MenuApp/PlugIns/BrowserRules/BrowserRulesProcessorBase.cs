/*
 * Evaluates an ordered list of URL rules against a navigated address and returns the result of the
 * first rule that matches, or a default set by the subclass. Subclasses supply the raw rule
 * strings, the trace prefix and that default; the rule type T parses each string in Create and
 * tests addresses in IsMatch. The parsed list is built once, on first use, and kept for the life
 * of the object.
 */
using static draderex.Menu.Core.Foundation.PlugIn;
using static syneNor.Win32.Interop.Mpr;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace DalreRel.Win.MenuApp.PlugIns.BrowserRules
{
	public abstract class BrowserRulesProcessorBase<T, TEnum> where T : BrowserRuleBase<TEnum>, new()
	{
		protected abstract string TracePrefix { get; }
		private List<T> _rules;

		/// <summary>
		/// Built lazily on first read, so configuration changes after that are not seen; a rule
		/// whose Create throws ArgumentException, for example "+" alone, which is shorter than two
		/// characters, is logged and left out while the remaining rules still load.
		/// </summary>
		protected List<T> Rules
		{
			get
			{
				if (_rules == null)
				{
					_rules = new List<T>();

					// The loop needs a non-null array, which is why subclasses turn a missing
					// configuration value into an empty array.
					string[] parameters = GetConfigParams();
					foreach (string param in parameters)
					{
						try
						{
							var rule = new T();
							rule.Create(param);
							_rules.Add(rule);
						}
						catch (ArgumentException e)
						{
							DiagnosticsManager.LogError(e);
						}
					}
				}

				return _rules;
			}
		}

		protected abstract string[] GetConfigParams();
		protected abstract TEnum DefaultResult { get; }

		protected TEnum CheckRules(Uri uri, string rawUrl)
		{
			Uri uncUri = null;
			// For a file URI on a network drive that is not already UNC, WNetGetUniversalName
			// gives the UNC form, so rules written against \\server\share paths match too; any
			// failure is swallowed and only the original URI is tested.
			if (uri.Scheme == "file" && !uri.IsUnc && draderex.Menu.Core.Foundation.FileHelper.IsNetworkPath(uri.AbsolutePath))
			{
				try
				{
					string universalName = syneNor.Win32.Interop.Mpr.Helper.WNetGetUniversalName(rawUrl);
					if (universalName != null)
					{
						uncUri = new Uri(universalName);
					}
				}
				catch { }
			}

			// Each rule is tried on the original URI and then on the UNC form before the next
			// rule, so list order alone sets priority and the first match wins.
			foreach (var rule in Rules)
			{
				// if native uri is a match, return the credential
				if (rule.IsMatch(uri))
				{
					Trace.TraceInformation(String.Format("{0}: Setting state for url '{1}' to '{2}' due to matching rule '{3}' -> '{4}'.", TracePrefix, uri, rule.Credential, rule.RuleRaw, rule.UriPattern));
					return rule.Credential;
				}

				Trace.TraceInformation(String.Format("{0}: No state change for url '{1}' to '{2}' due to non-matching rule '{3}' -> '{4}'.", TracePrefix, uri, rule.Credential, rule.RuleRaw, rule.UriPattern));

				// if uri with unc prefix is defined, also check that
				if (uncUri != null)
				{
					// if uri is a match, return the credential
					if (rule.IsMatch(uncUri))
					{
						Trace.TraceInformation(String.Format("{0}: Setting state for url '{1}' to '{2}' due to matching rule '{3}' -> '{4}'.", TracePrefix, uncUri, rule.Credential, rule.RuleRaw, rule.UriPattern));
						return rule.Credential;
					}

					Trace.TraceInformation(String.Format("{0}: No state change for url '{1}' to '{2}' due to non-matching rule '{3}' -> '{4}'.", TracePrefix, uncUri, rule.Credential, rule.RuleRaw, rule.UriPattern));
				}
			}

			// Reached when the list is empty or no rule matched either form of the address.
			return DefaultResult;
		}
	}
}
