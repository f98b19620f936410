/*
 * Resolves assemblies at run time from two static sources: assembly binding config files and
 * search folders. Resolve tries the config files first and falls back to the folders, returning
 * null if neither finds a file. Config files are parsed only on the first config lookup, into a
 * cached list of AssemblyReflectionInfo entries. Each entry then matches a requested name,
 * version, culture and token. That cache stays until Reset, so config paths added after the first
 * lookup are not read until Reset clears everything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;


namespace DalreRel.Tools.VOInterop
{

	/// <summary>
	/// One dependentAssembly entry parsed from a binding config, with every identity part held as
	/// the raw attribute string.
	/// </summary>
	public class AssemblyReflectionInfo
	{
		private string _Name;
		
		private string _Version;
		
		private string _Culture;
		
		private string _PublicKeyToken;
		
		private string _ProcessorArchitecture;
		
		private string _File;
		
		private string _RedirectionMinVersion;
		
		private string _RedirectionMaxVersion;
		
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				this._Name = value;
			}
		}
		
		public string Version
		{
			get
			{
				return this._Version;
			}
			set
			{
				this._Version = value;
			}
		}
		
		public string Culture
		{
			get
			{
				return this._Culture;
			}
			set
			{
				this._Culture = value;
			}
		}
		
		public string PublicKeyToken
		{
			get
			{
				return this._PublicKeyToken;
			}
			set
			{
				this._PublicKeyToken = value;
			}
		}
		
		public string ProcessorArchitecture
		{
			get
			{
				return this._ProcessorArchitecture;
			}
			set
			{
				this._ProcessorArchitecture = value;
			}
		}
		
		public string File
		{
			get
			{
				return this._File;
			}
			set
			{
				this._File = value;
			}
		}
		
		public string RedirectionMinVersion
		{
			get
			{
				return this._RedirectionMinVersion;
			}
			set
			{
				this._RedirectionMinVersion = value;
			}
		}
		
		public string RedirectionMaxVersion
		{
			get
			{
				return this._RedirectionMaxVersion;
			}
			set
			{
				this._RedirectionMaxVersion = value;
			}
		}
		
		public bool Equals(string name, string version, string culture, string publicKeyToken, string processorArchitecture)
		{
			if(string.Equals(this._Name, name, StringComparison.InvariantCultureIgnoreCase))
			{
				if((version == null) || string.Equals(this._Version, version, StringComparison.InvariantCultureIgnoreCase) || (!string.IsNullOrEmpty(this._RedirectionMinVersion) && !string.IsNullOrEmpty(this._RedirectionMaxVersion) && !(new System.Version(version) < new System.Version(this._RedirectionMinVersion)) && !(new System.Version(version) > new System.Version(this._RedirectionMaxVersion))))
				{
					if((culture == null) || string.Equals(this._Culture, culture, StringComparison.InvariantCultureIgnoreCase))
					{
						if((publicKeyToken == null) || string.Equals(this._PublicKeyToken, publicKeyToken, StringComparison.InvariantCultureIgnoreCase))
						{
							if((processorArchitecture == null) || string.Equals(this._ProcessorArchitecture, processorArchitecture, StringComparison.InvariantCultureIgnoreCase))
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}
		
	}
}


namespace DalreRel.Tools.VOInterop
{
	/// <summary>
	///  Resolve assembly at run-time.
	/// </summary>
	public class AssemblyResolver
	{
		/// <summary>
		/// Shared by all callers; the public collection returns this same list, so adding to it
		/// changes later lookups.
		/// </summary>
		private static List<string> _searchFolders = new List<string>();
		
		/// <summary>
		/// Paths of XML config files read by ResolveByAssemblyBindingConfig.
		/// </summary>
		private static List<string> _assemblyBindingConfigs = new List<string>();
		
		/// <summary>
		/// Null means the configs have not been parsed yet; it is filled once and reused until
		/// Reset.
		/// </summary>
		private static List<AssemblyReflectionInfo> _assemblyInfos = null;

        public static ICollection<string> SearchFolders
		{
			get
			{
				return _searchFolders;
			}
		}
		
		public static ICollection<string> AssemblyBindingConfigList
		{
			get
			{
				return _assemblyBindingConfigs;
			}
		}
		
		/// <summary>
		/// Null until the first config lookup with at least one config path registered.
		/// </summary>
		public static ICollection<AssemblyReflectionInfo> AssemblyInfos
		{
			get
			{
				return _assemblyInfos;
			}
		}
		
		/// <summary>
		/// Empty or null names throw; a null result means neither source found the assembly.
		/// </summary>
		public static Assembly Resolve(string assemblyStrongName)
		{
			if(string.IsNullOrEmpty(assemblyStrongName))
			{
				throw new ArgumentNullException("assemblyStrongName");
			}
			Assembly assembly = ResolveByAssemblyBindingConfig(assemblyStrongName);
			if((null == assembly))
			{
				assembly = ResolveBySearchFolders(assemblyStrongName);
			}
			return assembly;
		}
		
		public static Assembly ResolveByAssemblyBindingConfig(string assemblyStrongName)
		{
			if(string.IsNullOrEmpty(assemblyStrongName))
			{
				throw new ArgumentNullException("assemblyStrongName");
			}
			// With no config paths registered the whole lookup is skipped and null is returned.
			if( ! ((null == _assemblyBindingConfigs) || (_assemblyBindingConfigs.Count == 0)))
			{
				// Parse the configs only once; later calls reuse the cached entries.
				if((null == _assemblyInfos))
				{
					_assemblyInfos = new List<AssemblyReflectionInfo>();
					foreach ( string configFile in _assemblyBindingConfigs)
					{
						// Config paths that do not exist are skipped without error.
						if(File.Exists(configFile))
						{
							string baseDirectory;
							// Relative codeBase paths are resolved against the config file's own
							// folder.
							baseDirectory = Path.GetDirectoryName(configFile);
							XmlDocument config;
							config = new XmlDocument();
							config.Load(configFile);
							// Matching by local-name() ignores XML namespaces, so elements are
							// found whether or not the config declares one.
							foreach ( XmlElement dependentAssembly in config.SelectNodes("//*[local-name() ='dependentAssembly']").OfType<XmlElement>())
							{
								XmlElement assemblyIdentity;
								assemblyIdentity = (XmlElement)dependentAssembly.SelectSingleNode("./*[local-name() ='assemblyIdentity']");
								XmlElement codeBase;
								codeBase = (XmlElement)dependentAssembly.SelectSingleNode("./*[local-name() ='codeBase']");
								XmlElement bindingRedirect;
								bindingRedirect = (XmlElement)dependentAssembly.SelectSingleNode("./*[local-name() ='bindingRedirect']");
								// Entries lacking either an assemblyIdentity or a codeBase element
								// are ignored.
								if((!(assemblyIdentity == null) && !(codeBase == null)))
								{
									AssemblyReflectionInfo info;
									info = new AssemblyReflectionInfo();
									info.Name = assemblyIdentity.Attributes["name"].Value;
									// The version is taken from the codeBase element, not from
									// assemblyIdentity.
									info.Version = codeBase.Attributes["version"].Value;
									info.Culture = assemblyIdentity.GetAttribute("culture");
									info.PublicKeyToken = assemblyIdentity.GetAttribute("publicKeyToken");
									info.ProcessorArchitecture = assemblyIdentity.GetAttribute("processorArchitecture");
									string file;
									file = codeBase.Attributes["href"].Value.Substring(7);
									// A relative path is joined to the config folder.
									if( ! ((Path.IsPathRooted(file) != false)))
									{
										file = Path.Combine(baseDirectory, file);
									}
									info.File = file;
									if((bindingRedirect != null))
									{
										{
											string[] versions;
											versions = bindingRedirect.Attributes["oldVersion"].Value.Split(new string[]{"-"}, StringSplitOptions.RemoveEmptyEntries);
											int length;
											length = versions.Length;
											if((length > 1))
											{
												info.RedirectionMinVersion = versions[0];
												info.RedirectionMaxVersion = versions[1];
											}
											else
											{
												if((length == 1))
												{
													info.RedirectionMinVersion = versions[0];
													info.RedirectionMaxVersion = versions[0];
												}
											}
										}
									}
									_assemblyInfos.Add(info);
								}
							}
						}
					}
				}
				string assemblyName;
				assemblyName = assemblyStrongName;
				string assemblyVersion;
				assemblyVersion = null;
				string assemblyCulture;
				assemblyCulture = null;
				string assemblyPublicKeyToken;
				assemblyPublicKeyToken = null;
				if((assemblyStrongName.IndexOf(",") > 0))
				{
					assemblyName = assemblyStrongName.Substring(0, assemblyStrongName.IndexOf(","));
					if((assemblyStrongName.IndexOf("Version=", StringComparison.InvariantCultureIgnoreCase) > 0))
					{
						// Skips the eight characters of "Version=", takes the text up to the next
						// comma and writes it in four-part form to match the text comparison in
						// AssemblyReflectionInfo.Equals.
						assemblyVersion = new Version(assemblyStrongName.Substring(assemblyStrongName.IndexOf("Version=", StringComparison.InvariantCultureIgnoreCase) + 8).Split(new char[]{','})[0].Trim()).ToString(4);
					}
					if((assemblyStrongName.IndexOf("Culture=", StringComparison.InvariantCultureIgnoreCase) > 0))
					{
						assemblyCulture = assemblyStrongName.Substring(assemblyStrongName.IndexOf("Culture=", StringComparison.InvariantCultureIgnoreCase) + 8).Split(new char[]{','})[0].Trim();
					}
					if((assemblyStrongName.IndexOf("PublicKeyToken=", StringComparison.InvariantCultureIgnoreCase) > 0))
					{
						// Skips the fifteen characters of "PublicKeyToken=".
						assemblyPublicKeyToken = assemblyStrongName.Substring(assemblyStrongName.IndexOf("PublicKeyToken=", StringComparison.InvariantCultureIgnoreCase) + 15).Split(new char[]{','})[0].Trim();
					}
				}
				string dllFile;
				dllFile = null;
				// The first matching entry wins, in config file order and then document order.
				foreach (AssemblyReflectionInfo info in _assemblyInfos)
				{
					// Processor architecture is passed as null, so it never narrows the match.
					if((info.Equals(assemblyName, assemblyVersion, assemblyCulture, assemblyPublicKeyToken, null) != false))
					{
						dllFile = info.File;
						break;
					}
				}
				// A matched entry whose file is missing on disk falls through to the fallback
				// below.
				if((dllFile != null) && (File.Exists(dllFile) != false))
				{
					return Assembly.LoadFrom(dllFile);
				}
				if(assemblyVersion != null && new Version(assemblyVersion) == new Version(0, 0, 0, 0))
				{
					assemblyName = assemblyStrongName.Substring(0, assemblyStrongName.IndexOf(","));
					foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
					{
						if(string.Equals(asm.GetName().Name, assemblyName, StringComparison.InvariantCultureIgnoreCase))
						{
							return asm;
						}
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Tries each existing folder for name.dll directly, then any subfolder at any depth named
		/// after the two-part version. When nothing is found, a requested 0.0 version falls back to
		/// loaded assemblies.
		/// </summary>
		public static Assembly ResolveBySearchFolders(string assemblyStrongName)
		{
			if(string.IsNullOrEmpty(assemblyStrongName))
			{
				// Empty or null names throw before any folder is touched.
				throw new ArgumentNullException("assembly");
			}
			if( ! ((null == _searchFolders) || (_searchFolders.Count == 0)))
			{
				string assemblyName;
				assemblyName = assemblyStrongName;
				string assemblyVersion;
				assemblyVersion = null;
				string assemblyCulture;
				assemblyCulture = null;
				if((assemblyStrongName.IndexOf(",") > 0))
				{
					// Appends ".dll" only when a comma is present; a bare name is looked up
					// exactly as given.
					assemblyName = assemblyStrongName.Substring(0, assemblyStrongName.IndexOf(",")) + ".dll";
					if((assemblyStrongName.IndexOf("Version=", StringComparison.InvariantCultureIgnoreCase) > 0))
					{
						assemblyVersion = new Version(assemblyStrongName.Substring(assemblyStrongName.IndexOf("Version=", StringComparison.InvariantCultureIgnoreCase) + 8).Split(new char[]{','})[0].Trim()).ToString(2);
					}
					if((assemblyStrongName.IndexOf("Culture=", StringComparison.InvariantCultureIgnoreCase) > 0))
					{
						assemblyCulture = assemblyStrongName.Substring(assemblyStrongName.IndexOf("Culture=", StringComparison.InvariantCultureIgnoreCase) + 8).Split(new char[]{','})[0].Trim();
					}
				}
				string file;
				foreach (string folder in _searchFolders)
				{
					// Empty or missing folders are skipped rather than failing the search.
					if((!string.IsNullOrEmpty(folder)) && (Directory.Exists(folder)))
					{
						file = Path.Combine(folder, assemblyName);
						if((File.Exists(file) != false))
						{
							return Assembly.LoadFrom(file);
						}
						else
						{
							if((!string.IsNullOrEmpty(assemblyVersion)))
							{
								string[] subfolders;
								// Finds every directory below the folder whose name equals the
								// version, e.g. "4.5".
								subfolders = Directory.GetDirectories(folder, assemblyVersion, SearchOption.AllDirectories);
								int index;
								index = 0;
								for (; index < subfolders.Length; index++)
								{
									string subfolder;
									subfolder = subfolders[index];
									// A neutral culture accepts any version subfolder. Otherwise
									// the version subfolder must sit directly in a folder named
									// after the culture.
									if( ! ((string.Compare(assemblyCulture, "neutral", StringComparison.InvariantCultureIgnoreCase) != 0 && !(Path.GetDirectoryName(subfolder).EndsWith("\\" + assemblyCulture, StringComparison.InvariantCultureIgnoreCase)))))
									{
										// Subfolders are tried in the order GetDirectories returns
										// them, and the first one holding the file is loaded.
										file = Path.Combine(subfolder, assemblyName);
										if((File.Exists(file) != false))
										{
											return Assembly.LoadFrom(file);
										}
									}
								}
							}
						}
					}
				}
				// With version 0.0, any loaded assembly with the same simple name is returned,
				// whatever its version.
				if(assemblyVersion != null && new Version(assemblyVersion) == new Version(0, 0))
				{
					assemblyName = assemblyStrongName.Substring(0, assemblyStrongName.IndexOf(","));
					int index;
					index = 0;
					Assembly[] loadedAssemblies;
					loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
					for (; index < loadedAssemblies.Length; index++)
					{
						Assembly asm;
						asm = loadedAssemblies[index];
						if(string.Equals(asm.GetName().Name, assemblyName, StringComparison.InvariantCultureIgnoreCase))
						{
							return asm;
						}
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Clears both source lists and drops the cache, so the next config lookup parses the
		/// config files again.
		/// </summary>
		internal static void Reset()
		{
			_assemblyBindingConfigs.Clear();
			_searchFolders.Clear();
			_assemblyInfos = null;
		}
		
	}
}
