using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace DalreRel.Tools.LinkHelper
{
	public class DraderexUrl
	{
		private DraderexUrl()
		{
		}

		// possible options
		// - protocol
		// - systemAlias
		// - clientId
		// - service
		// - parameter
		//
		// possible combinations
		// - protocol://systemAlias/clientId/service?parameter*
		// - protocol://systemAlias/clientId/service
		// - protocol://systemAlias/service?parameter*
		// - protocol://systemAlias/service
		// - protocol://service?parameter*
		// - protocol://service
		// 
		// - protocol:service?parameter*
		// - protocol:service

		/// <summary>
		///	Reads an Uri and split's it into its parts.
		/// </summary>
		/// <param name="address">Address to create from</param>
		/// <returns>The DraderexUrl object</returns>
		public static DraderexUrl Create(string address)
		{
			return CreateInternal(address, new string[] { "draderex" });
		}

		public static DraderexUrl CreateEx(string address)
		{
			return CreateInternal(address, SupportedProtocols);
		}

		private static DraderexUrl CreateInternal(string address, params string [] protocols)
		{
			string to = address;
			DraderexUrl au = new DraderexUrl();

			if (!string.IsNullOrEmpty(to))
			{
				// amsdoc is treated as draderex
				if (to.StartsWith("amsdoc:", StringComparison.InvariantCultureIgnoreCase))
				{
					to = "draderex:" + to.Substring("amsdoc:".Length);
				}

				// protocol
				var proto = protocols.Where(a =>
					to.StartsWith(a + ":", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
				// A scheme that is not in the list is still accepted when a colon follows at least
				// one character; with no colon, the protocol defaults to draderex.
				if (proto != null)
				{
					to = to.Substring(proto.Length + 1).TrimStart(new char[] { '/' });
					au.Protocol = proto;
				}
				else if (to.IndexOf(':') > 0)
				{
					au.Protocol = to.Substring(0, to.IndexOf(':'));
					to = to.Substring(to.IndexOf(':') + 1).TrimStart(new char[] { '/' });
				}
				else
				{
					au.Protocol = "draderex";
				}

				// Only the first "?" splits; later ones stay in the parameter text.
				string[] service = to.Split(new string[] { "?" }, 2, StringSplitOptions.RemoveEmptyEntries);
				string full = (service.Length > 0) ? service[0] : null;
				string param = (service.Length > 1) ? service[1] : null;

				if (!string.IsNullOrEmpty(full))
				{
					// At most three segments, so a service may itself contain "/", for example
					// "a/1/x/y" gives service "x/y".
					var parts = full.Split(new string[] { "/" }, 3, StringSplitOptions.RemoveEmptyEntries);
					// A single segment is a service; two or more start with the backend alias.
					if (parts.Length > 1)
					{
						// system alias
						au.BackendAlias = parts[0];
						// Placeholders written by ToString for a missing alias are read back as
						// null.
						if (string.Equals(au.BackendAlias, "%systemAlias%", StringComparison.InvariantCultureIgnoreCase) ||
							string.Equals(au.BackendAlias, "%backendAlias%", StringComparison.InvariantCultureIgnoreCase))
						{
							au.BackendAlias = null;
						}

						// system id or alias
						string proc = parts[1];
						int id;
						// A numeric second segment is a client id, anything else a client alias;
						// for example "12" gives ClientId 12, "main" gives ClientAlias "main".
						if (int.TryParse(proc, out id))
						{
							au.ClientId = id;
						}
						else
						{
							au.ClientAlias = proc;
						}
						if (string.Equals(au.ClientAlias, "%clientAlias%", StringComparison.InvariantCultureIgnoreCase))
						{
							au.ClientAlias = null;
						}

						// service
						if (parts.Length > 2)
						{
							au.Service = parts[2];
						}
					}
					else if (parts.Length == 1)
					{
						au.Service = parts[0];
					}

					if (!string.IsNullOrEmpty(param))
					{
						var pararr = param.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
						if (pararr.Length > 0)
						{
							foreach (var p in pararr)
							{
								if (!string.IsNullOrEmpty(p))
								{
									var arr = p.Split(new string[] { "=" }, 2, StringSplitOptions.RemoveEmptyEntries);
									// A repeated key keeps the last value, matching
									// case-insensitively; a key without "=" maps to null.
									if (arr.Length > 0)
									{
										au.Parameters[arr[0]] = arr.Length > 1 ? arr[1] : null;
									}
								}
							}
						}
					}
				}
			}

			return au;
		}

		/// <summary>
		///	Creates a valid address string from all information.
		/// </summary>
		/// <returns>The full qualified address string</returns>
		public override string ToString()
		{
			return ToString(DraderexUrlFormat.FullQualified);
		}

		/// <summary>
		///	Creates a valid address string from all information.
		/// </summary>
		/// <returns>The address string in design of DraderexUrlFormat</returns>
		public string ToString(DraderexUrlFormat urlFormat)
		{
			string str = string.Empty;

			// The format value is used as bit flags: 1 protocol, 2 backend alias, 4 client (only
			// with 2), 8 service, 16 parameters, 32 encoded values, 64 sorted parameters.
			if ((urlFormat & DraderexUrlFormat.Protocol) != 0)
			{
				// protocol
				str += (Protocol ?? "draderex") + "://";
			}
			if ((urlFormat & DraderexUrlFormat.BackendAlias) != 0)
			{
				// systemAlias / clientId or clientAlias
				str += !string.IsNullOrEmpty(BackendAlias) ? BackendAlias + "/" : (Protocol == "draderex") ? string.Empty : "%backendAlias%/";
				if ((urlFormat & DraderexUrlFormat.ClientAlias) != 0)
				{
					// A client alias wins over the id; id 0 means no client and is omitted for
					// draderex.
					str += !string.IsNullOrEmpty(ClientAlias) ? ClientAlias + "/" : ClientId != 0 ? ClientId.ToString() + "/" : Protocol == "draderex" ? string.Empty : "%clientAlias%/";
				}
			}
			if ((urlFormat & DraderexUrlFormat.Service) != 0)
			{
				// service
				str += Service ?? string.Empty;
			}
			if ((urlFormat & DraderexUrlFormat.Parameters) != 0)
			{
				// parameters

				// append parameter if there are any
				bool first = true;
				if (Parameters.Count > 0)
				{
					foreach (string key in (urlFormat & DraderexUrlFormat.SortedParameters) != 0 ? Parameters.Keys.OrderBy(k => k, StringComparer.OrdinalIgnoreCase) : Parameters.Keys.AsEnumerable())
					{
						if (first)
						{
							str += "?" + key;
							first = false;
						}
						else
						{
							str += "&" + key;
						}
						var value = Parameters[key];
						// Null or empty values are written as a bare key, so "k=" comes back as a
						// bare key.
						if (!string.IsNullOrEmpty(value))
						{
							str += "=" + ((urlFormat & DraderexUrlFormat.Encoded) != 0 ? Uri.EscapeDataString(Uri.UnescapeDataString(value)) : value);
						}
					}
				}
			}

			if (!string.IsNullOrEmpty(str))
			{
				return str;
			}

			// Returns null instead of an empty string when no selected part produced text.
			return null;
		}

		/// <summary>
		///	Gets or sets the protocol
		/// </summary>
		public string Protocol
		{
			get
			{
				return _protocol;
			}
			set
			{
				if (value != _protocol)
				{
					_protocol = value;
					// Recomputed only when the value changes, case-insensitively against the
					// current list.
					IsSupportedProtocol = SupportedProtocols.Any(prot => string.Equals(prot, _protocol, StringComparison.InvariantCultureIgnoreCase));
				}
			}
		}

		private string _protocol;

		/// <summary>
		///	Gets or sets the system alias
		/// </summary>
		public string BackendAlias { get; set; }

		/// <summary>
		///	Gets or sets the client id
		/// </summary>
		public int ClientId { get; set; }

		/// <summary>
		///	Gets or sets the client alias
		/// </summary>
		public string ClientAlias { get; set; }

		/// <summary>
		///	Gets or sets the service name
		/// </summary>
		public string Service { get; set; }

		/// <summary>
		///	Gets or sets a dictionary of parameters,
		///	which where added with the service
		/// </summary>
		public IDictionary<string, string> Parameters
		{
			get
			{
				if (_parameters == null)
				{
					_parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				}

				return _parameters;
			}

			set
			{
				_parameters = value;
			}
		}

		private IDictionary<string, string> _parameters;

		/// <summary>
		///	Gets whether this object is a fully qualified
		///	url. A fully qualified url has a protocol,
		///	a systemAlias and clientId / clientAlias AND
		///	a Service. Parameters are optional.
		/// </summary>
		public bool IsFullQualified
		{
			get
			{
				return IsSupportedProtocol && IsSystemQualified && IsServiceQualified;
			}
		}

		/// <summary>
		///	Gets whether this object has a systemAlias
		///	and a clientId / clientAlias.
		/// </summary>
		public bool IsSystemQualified
		{
			get
			{
				// A client id of 0 counts as no client.
				return IsSupportedProtocol && !string.IsNullOrEmpty(BackendAlias) && (ClientId != 0 || !string.IsNullOrEmpty(ClientAlias));
			}
		}

		/// <summary>
		///	Gets whether this object has a service.
		/// </summary>
		public bool IsServiceQualified
		{
			get
			{
				return IsSupportedProtocol && !string.IsNullOrEmpty(Service);
			}
		}

		/// <summary>
		///	Gets wheter the protocol is a supported protocol.
		/// </summary>
		public bool IsSupportedProtocol
		{
			get;
			protected set;
		}

		private static List<string> _supportedProtocols;

		/// <summary>
		///	Gets a list of supported protocols.
		/// </summary>
		public static string[] SupportedProtocols
		{
			get
			{
				// The list is read once and cached; later registry changes are not seen. A copy is
				// returned, so callers cannot change the cache.
				if (_supportedProtocols == null)
				{
					_supportedProtocols = new List<string>();
					_supportedProtocols.Add("draderex");

					RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\draderex.velnevel+quanoto GmbH\draderex.Menu\Protocols", false);
					if (key != null)
					{
						string[] n = key.GetSubKeyNames();
						if (n != null)
						{
							_supportedProtocols.AddRange(n);
						}
						try
						{
							key.Close();
							key.Dispose();
						}
						catch
						{
							// not relevant
						}
					}
				}
				return _supportedProtocols.ToArray();
			}
		}

		/// <summary>
		///	Checks whether the address starts with a supported protocol.
		/// </summary>
		public static bool IsDraderexUrl(string address)
		{
			if (string.IsNullOrWhiteSpace(address))
			{
				return false;
			}

			address = address.Trim();

			// The protocol must be followed by a colon, so "amsx:" does not match "draderex".
			return SupportedProtocols.Any(a => address.StartsWith(a + ":", StringComparison.InvariantCultureIgnoreCase));
		}
	}
}
