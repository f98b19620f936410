#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using draderex.Menu.Core.Interfaces;
using draderex.Menu.Core.Properties;

using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;

using System.Drawing;
using Infragistics.Win.UltraWinToolbars;

#endregion // Using Directives

namespace draderex.Menu.Core.Foundation
{
	/// <summary>
	/// PlugIn manager class to handle loading of external plug-ins
	/// </summary>
	public class PlugInManager : IPlugInManager, IPlugIn, IPlugInShutdown, ISettingsSupported
	{
		#region Private Vars

		// Current plug-in manager instance
		private static PlugInManager _current = null;

		// True if plug-in manager is initialized
		private bool _initialized = false;

		// The list of assembly search path directories
		private List<string> _assemblySearchPath;

		// The draderex version the plug-in manager is instantiated for
		private Version _draderexVersion;

		// True if the plug-in manager is instantiated for an administrator
		private bool _isAdministrator;

		// True if the plug-in manager is instantiated for a development environment
		private bool _isDevelopment;

		// True if the plug-in manager is instantiated for a presentation environment
		private bool _isPresentation;

		// True if the plug-in manager is instantiated for a DMS profile environment
		private bool _dmsProfile;

		// Plug-in catalogs
		private List<IPlugInCatalog> _plugInCatalogs = new List<IPlugInCatalog>();

		// Plug-in instance infos
		private List<IPlugInInstanceInfo> _plugInInstanceInfos = new List<IPlugInInstanceInfo>();

		// Single instance plug-ins
		private Dictionary<Type, IPlugIn> _singleInstancePlugIns = new Dictionary<Type, IPlugIn>();

		// Multiple instance plug-ins
		private Dictionary<Type, IPlugIn[]> _multipleInstancePlugIns = new Dictionary<Type, IPlugIn[]>();

		// Plug-ins pending registration
		private List<IPlugInManagerRegister> _pendingRegistrations = new List<IPlugInManagerRegister>();

		// Settings UI control instance
		private Control _settingsUIControl;

		#endregion // Private Vars

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public PlugInManager(Version draderexVersion, bool isAdministrator, bool isDevelopment, bool loadExternal, params IPlugIn[] plugIns)
			: this(draderexVersion, isAdministrator, isDevelopment, false, false, loadExternal, plugIns)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public PlugInManager(Version draderexVersion, bool isAdministrator, bool isDevelopment, bool isPresentation, bool dmsProfile, bool loadExternal, params IPlugIn[] plugIns)
		{
			_assemblySearchPath = new List<string>();
			// Both resolve handlers stay attached to the current AppDomain for its lifetime; every
			// failed assembly bind in the process, not only plug-in loads, will probe the
			// catalog-supplied search paths.
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
			AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += new ResolveEventHandler(CurrentDomain_ReflectionOnlyAssemblyResolve);

			// Set supported interface versions
			_supportedInterfaceVersions.Add(this.GetType().Assembly.GetName().Version);

			// Remember parameters
			_draderexVersion = draderexVersion;
			_isAdministrator = isAdministrator;
			_isDevelopment = isDevelopment;
			_isPresentation = isPresentation;
			_dmsProfile = dmsProfile;

			// Must stay false while the constructor adds plug-ins, so that plug-ins implementing
			// IPlugInManagerRegister are queued instead of registered against a half-built
			// manager.
			_initialized = false;

			// Add integrated plug-ins
			_AddPlugIn(plugIns);

			// Add the plug-in manager itself
			_AddPlugIn(new IPlugIn[] { this });

			// Set instance
			_current = this;

			// Instantiate plug-in catalog(s)
			_plugInCatalogs.Add(new RegistryPlugInCatalog(@"Software\draderex.erp\draderex.Menu\PlugIns\"));
			_plugInCatalogs.Add(new RegistryPlugInCatalog(@"Software\draderex.Solution AG\draderex.Menu\PlugIns\"));
			_plugInCatalogs.Add(new RegistryPlugInCatalog(@"Software\draderex.velnevel+quanoto GmbH\draderex.Menu\PlugIns\"));
			_plugInCatalogs.Add(new FileSystemPlugInCatalog(Environment.ExpandEnvironmentVariables("%draderexClientPluginPath%") + ";%LocalSystemPath%"));

			// Refresh external 
			if (loadExternal) _LoadExternalPlugIns();

			// Perform pending plug-in registrations (triggered by Register() method invocation)
			while (_pendingRegistrations.Count > 0)
			{
				// Register() may add further plug-ins and therefore further pending registrations,
				// so the queue is snapshotted each pass and the outer loop repeats until no new
				// entries appear.
				var pendingRegistrations = _pendingRegistrations.ToArray();
				foreach (var plugInRegister in pendingRegistrations)
				{
					// The finally removes each entry even when Register throws, so a failing
					// registration cannot make the outer while loop spin forever; the exception
					// still propagates out of the constructor.
					try
					{
						// Check if plug-in is registered
						if (_plugInInstanceInfos.Any(instanceInfo => instanceInfo.Instance == plugInRegister))
							plugInRegister.Register(this);
					}
					finally
					{
						// Remove
						_pendingRegistrations.Remove(plugInRegister);
					}
				}
			}

			// From here on, plug-ins added at runtime are registered immediately and removed
			// plug-ins receive their Shutdown call.
			_initialized = true;
		}

		#endregion // Constructor

		#region IPlugInManager Members

		/// <summary>
		/// Indicates whether the plug-in manager is initialized
		/// </summary>
		public bool Initialized
		{
			get
			{
				return _initialized;
			}
		}

		/// <summary>
		/// Returns the plug-in manager instance or null if the plug-in manager was not created yet;
		/// </summary>
		public static IPlugInManager Current
		{
			get
			{
				return _current;
			}
		}

		/// <summary>
		/// Returns the supported plug-in interface versions.
		/// </summary>
		public ICollection<Version> SupportedInterfaceVersions
		{
			get
			{
				return _supportedInterfaceVersions.AsReadOnly();
			}
		}

		#endregion // IPlugInManager Members

		#region IPlugInManager Explicitly Implemented Members

		/// <summary>
		/// Gets plug-ins by type.
		/// </summary>
		PlugIn[] IPlugInManager.GetPlugIns<PlugIn>()
		{
			return this._GetPlugIns<PlugIn>();
		}

		/// <summary>
		/// Gets plug-in by type.
		/// </summary>
		PlugIn IPlugInManager.GetPlugIn<PlugIn>()
		{
			return this._GetPlugIn<PlugIn>();
		}

		/// <summary>
		/// Gets called by a plug-in to register itself dynamically in the plug-in manager.
		/// </summary>
		/// <param name="plugIn">The plug-in instance to register</param>
		void IPlugInManager.RegisterPlugIn(IPlugIn plugIn)
		{
			if (plugIn != null)
			{
				_AddPlugInInstance(new IPlugInInstanceInfo[]
				{
					new PlugInInstanceInfo
					{
						Name = plugIn.GetType().Name, 
						Instance = plugIn,
						CatalogEntry = new PlugInCatalogEntry
						{
							Name = plugIn.GetType().Name,
							TypeName = plugIn.GetType().FullName,
							CatalogName = "DynamicCatalog"
						}
					}
				});
			}
		}

		/// <summary>
		/// Unregisters a plug-in;
		/// </summary>
		/// <param name="plugIn">The plug-in instance to unregister</param>
		void IPlugInManager.UnregisterPlugIn(IPlugIn plugIn)
		{
			if (plugIn != null)
			{
				_RemovePlugIn(plugIn);
			}
		}

		#endregion // IPlugInManager Explicitly Implemented Members

		#region Internal Methods

		/// <summary>
		/// Adds a collection of plug-ins to the plug-in manager. Called on startup for integrated plug-in registration.
		/// </summary>
		/// <param name="plugIns">A collection of plug-ins</param>
		private void _AddPlugIn(params IPlugIn[] plugIns)
		{
			if (plugIns == null || plugIns.Length == 0)
				return;

			var plugInInstanceInfos = plugIns
				.Select(p => new PlugInInstanceInfo
				{ 
					Name = p.GetType().FullName, 
					Instance = p,
					CatalogEntry = new PlugInCatalogEntry
					{ 
						Name = p.GetType().Name,
						TypeName = p.GetType().FullName,
						CatalogName = "IntegratedCatalog"
					}
				})
				.ToArray();

			_AddPlugInInstance(plugInInstanceInfos);
		}

		/// <summary>
		/// Adds a collection of plug-in instance infos to the plug-in mamager. Called by _AddPlugIn and by the dynamic PlugIn registration
		/// </summary>
		/// <param name="plugInInstanceInfos">The plug-in instance info collection</param>
		private void _AddPlugInInstance(params IPlugInInstanceInfo[] plugInInstanceInfos)
		{
			if (plugInInstanceInfos == null || plugInInstanceInfos.Length == 0)
				return;

			// Add to list of PlugInInstances
			foreach (var plugInInstanceInfo in plugInInstanceInfos)
			{
				var plugIn = plugInInstanceInfo.Instance;
				_plugInInstanceInfos.Add(plugInInstanceInfo);

				// Cache the instance in a lookup: NamespaceQualifiedInterfaceName(Key) -> Instance(Value)
				foreach (var interfaceType in plugIn.GetType().GetInterfaces())
				{
					if (!typeof(IPlugIn).IsAssignableFrom(interfaceType))
						continue;

					// Check if single instance required for implementations of the specific plug-in type
					var attribute = Attribute.GetCustomAttribute(interfaceType, typeof(PlugInSingleInstanceAttribute), true) as PlugInSingleInstanceAttribute;
					if(attribute == null || !attribute.SingleInstanceRequired)
					{
						if(!_multipleInstancePlugIns.ContainsKey(interfaceType))
						{
							_multipleInstancePlugIns.Add(interfaceType, new IPlugIn[] {plugIn});
						}
						else
						{
							// Arrays are rebuilt rather than mutated so that arrays already handed
							// out by _GetPlugIns are not changed under the caller.
							var pluginList = new List<IPlugIn>(_multipleInstancePlugIns[interfaceType]);
							pluginList.Add(plugIn);
							_multipleInstancePlugIns[interfaceType] = pluginList.ToArray();
						}
					}
					else
					{
						if(_singleInstancePlugIns.ContainsKey(interfaceType))
						{
							// For single-instance interfaces the first registered implementation
							// wins; later ones stay in the instance list but are never returned by
							// GetPlugIn for that interface.
							PlugIn.DiagnosticsManager.LogInformation(string.Format("PlugIn for interface type {0} already registered.", interfaceType.Name));
						}
						else
						{
							_singleInstancePlugIns.Add(interfaceType, plugIn);
						}
					}
				}

				// Check if CreateDepending plug-in instances are requested as well
				var attrib = Attribute.GetCustomAttribute(plugIn.GetType(), typeof(PlugInCreateDependingAttribute), true) as PlugInCreateDependingAttribute;
				if(attrib != null && attrib.DependingPlugIns != null)
				{
					// Iterate demanded plug-ins
					foreach (var dependingPlugInType in attrib.DependingPlugIns)
					{
						try
						{
						// See if this plug-in type is already instantiated; loading the requested
						// type can fail as well, and is logged like a failing creation below.
						var exists = false;
						// Any existing instance assignable to the requested type counts, so a
						// subclass or implementing type already loaded suppresses creation.
						foreach (var dependingPlugIn in _plugInInstanceInfos.Select(p => p.Instance))
						{
							if (dependingPlugInType.IsAssignableFrom(dependingPlugIn.GetType()))
							{
								exists = true;
								break;
							}
						}

						// If not, create instance and Add
						if (!exists)
						{
							{
								// Requires a public parameterless constructor; if creation fails
								// or the result is not an IPlugIn, the resulting exception is only
								// logged and loading continues with the next depending type.
								var newPlugIn = dependingPlugInType.InvokeMember(null, 
									BindingFlags.CreateInstance | BindingFlags.Instance | BindingFlags.Public, 
									null, null, null) as IPlugIn;

								// Recursive call: the new instance gets the catalog entry of the
								// plug-in that requested it, and its own depending plug-ins and
								// registration are handled the same way.
								_AddPlugInInstance(new IPlugInInstanceInfo[] 
								{
									new PlugInInstanceInfo
									{ 
										Name = newPlugIn.GetType().Name, 
										Instance = newPlugIn,
										CatalogEntry = plugInInstanceInfo.CatalogEntry
									}
								});

							}
						}
						}
						catch (Exception e)
						{
							// Fehler ausgeben
							PlugIn.DiagnosticsManager.LogError(e);
						}
					}
				}

				// Push to registration queue if IPlugInManagerRegister is implemented
				var cb = plugIn as IPlugInManagerRegister;
				if (cb != null)
				{
					// Constructor-time additions are deferred to the pending queue; additions
					// after initialization register at once.
					if (_initialized)
					{
						// Register immediately if initially added at runtime!
						cb.Register(this);
					}
					else
					{
						// Register while subsequent instantiation if initially added via constructor!
						_pendingRegistrations.Add(cb);
					}
				}
			}
		}

		/// <summary>
		/// Removes a collection of plug-ins from the plug-in manager.
		/// </summary>
		/// <param name="plugIns">A collection of plug-ins</param>
		private void _RemovePlugIn(params IPlugIn[] plugIns)
		{
			if (plugIns == null || plugIns.Length == 0)
				return;

			var plugInInstanceInfos = plugIns
				// Convert to PlugIn instances
				.Select(p => 
					// Search within _plugInInstances
					_plugInInstanceInfos.FirstOrDefault(i => i.Instance == p)
				)
				// Remove empty results
				.Where(p => p != null);

			_RemovePlugInInstance(plugInInstanceInfos.ToArray());
		}

		/// <summary>
		/// Remove a plug-in instance from the plug-in manager.
		/// </summary>
		/// <param name="plugInInstanceInfos">The plug-in instance info collection</param>
		private void _RemovePlugInInstance(params IPlugInInstanceInfo[] plugInInstanceInfos)
		{
			if (plugInInstanceInfos == null || plugInInstanceInfos.Length == 0)
				return;

			foreach (var plugInInstanceInfo in plugInInstanceInfos)
			{
				// Remove from list of PlugInInstances
				if (_plugInInstanceInfos.Contains(plugInInstanceInfo))
					_plugInInstanceInfos.Remove(plugInInstanceInfo);

				// Remove from single instance cache
				var plugIn = plugInInstanceInfo.Instance;
				// A plug-in can be the cached instance for several interfaces, so every key
				// pointing at it is removed. The query is materialized with ToArray before
				// removing, because the dictionary cannot be modified while it is being
				// enumerated.
				var interfaceTypes = _singleInstancePlugIns.Keys
					// Filter
					.Where(type => _singleInstancePlugIns[type] == plugIn);
				
				foreach (var interfaceType in interfaceTypes.ToArray())
					_singleInstancePlugIns.Remove(interfaceType);

				// Remove from multiple instance cache
				var iTypes = _multipleInstancePlugIns.Keys
					// Filter
					.Where(type => _multipleInstancePlugIns[type].Contains(plugIn));

				foreach (var interfaceType in iTypes.ToArray())
				{
					var plugInNewCollection = _multipleInstancePlugIns[interfaceType].Where(p => p != plugIn);
					// An interface whose last implementation is removed loses its key entirely, so
					// _GetPlugIns then returns an empty array for it.
					if (plugInNewCollection.Count() > 0)
						_multipleInstancePlugIns[interfaceType] = plugInNewCollection.ToArray();
					else
						_multipleInstancePlugIns.Remove(interfaceType);
				}

				// Call shutdown hook if exists
				if (_initialized)
				{
					var hook = plugIn as IPlugInShutdown;
					if (hook != null)
						hook.Shutdown();
				}
			}
		}

		/// <summary>
		/// Gets plug-ins by type.
		/// </summary>
		private PlugIn[] _GetPlugIns<PlugIn>() where PlugIn : class, IPlugIn
		{
			// Lookup
			if (_multipleInstancePlugIns.ContainsKey(typeof(PlugIn)))
			{
				IPlugIn[] origPlugInInstances = _multipleInstancePlugIns[typeof(PlugIn)];
				PlugIn[] convPlugInInstances = new PlugIn[origPlugInInstances.Length];
				// Array.Copy performs a checked element cast from IPlugIn to the requested type;
				// it succeeds because the key is exactly that interface type and every stored
				// instance implements it.
				Array.Copy(origPlugInInstances, convPlugInInstances, origPlugInInstances.Length);
				return convPlugInInstances;
			}

			return new PlugIn[] { };
		}

		/// <summary>
		/// Gets single instance plug-in by type.
		/// </summary>
		private PlugIn _GetPlugIn<PlugIn>() where PlugIn : class, IPlugIn
		{
			// Lookup
			if (_singleInstancePlugIns.ContainsKey(typeof(PlugIn)))
			{
				return _singleInstancePlugIns[typeof(PlugIn)] as PlugIn;
			}

			// Null when no single-instance implementation is cached for the exact type;
			// multi-instance interfaces are never found here.
			return null;
		}

		#endregion // Internal Methods

		#region Plug-In Discovery

		/// <summary>
		/// Load external plug-ins
		/// </summary>
		private void _LoadExternalPlugIns()
		{
			// Load a list of catalog entries from all catalogs
			var catalogEntries = new List<IPlugInCatalogEntry>();
			var faultyEntries = new List<IPlugInCatalogEntry>();
			foreach (var catalog in _plugInCatalogs)
				catalogEntries.AddRange(catalog.GetPlugInInfos());

			// Load external plug-ins from remaining, not yet loaded and matching catalog entries
			// The following loop should run through every integrated plug-in also in order
			// to load the plug-ins assigned to those objects
			foreach (var catalogEntry in catalogEntries.OrderBy(entry => entry.Name).OrderByDescending(entry => entry.LoadPriority))
			{
				try
				{
					// Check plug-in type format
					var typeNameQualifier = catalogEntry.TypeName;
					if (string.IsNullOrEmpty(typeNameQualifier))
						continue;
					var typeName = typeNameQualifier.Substring(0, typeNameQualifier.IndexOf(','));

					// Only load plug-ins signed with a default or DRADEREX key (sn -k keyfile name)
					if (typeNameQualifier.IndexOf(@"e9f87b8dc7233a56", StringComparison.InvariantCultureIgnoreCase) < 0 &&
						typeNameQualifier.IndexOf(@"570f9755f3af19e3", StringComparison.InvariantCultureIgnoreCase) < 0)
						continue;

					// Check if already loaded
					if (_plugInInstanceInfos.Any(p => string.Equals(p.Name, catalogEntry.Name, StringComparison.InvariantCultureIgnoreCase)))
						continue;

					// Plug-in load conditions
					if (!LoadConditionHelper.EvalDraderexVersion(catalogEntry.MinDraderexVersion, catalogEntry.MaxDraderexVersion))
						continue;
					if (catalogEntry.AdministratorRequired && !_isAdministrator)
						continue;
					if (catalogEntry.DevelopmentRequired && !_isDevelopment)
						continue;
					if (catalogEntry.PresentationRequired && !_isPresentation)
						continue;
					if (catalogEntry.ProFileRequired && !_dmsProfile)
						continue;
					if (!LoadConditionHelper.EvalPrerequisitesCondition(catalogEntry.PrerequisitesCondition, catalogEntry.PrerequisitesMode, catalogEntry.SuppressLoadErrors))
						continue;
					if (!LoadConditionHelper.EvalConfigParamsCondition(catalogEntry.ConfigParamsCondition, catalogEntry.ConfigParamsMode, catalogEntry.SuppressLoadErrors))
						continue;

					// An entry without InterfaceVersion skips the interface check entirely.
					if (catalogEntry.InterfaceVersion != null)
					{
						if (catalogEntry.InterfaceVersion < this.SupportedInterfaceVersionMin || catalogEntry.InterfaceVersion > this.SupportedInterfaceVersionMax)
						{
							// Message
							if (catalogEntry.ShowInterfaceVersionError) faultyEntries.Add(catalogEntry);

							continue;
						}
					}

					if (!LoadConditionHelper.EvalClientVersion(catalogEntry.MinClientVersion, catalogEntry.MaxClientVersion))
					{
						// Message
						if (catalogEntry.ShowClientVersionError) faultyEntries.Add(catalogEntry);

						continue;
					}

					if (!LoadConditionHelper.EvalOSVersion(catalogEntry.MinOSVersion, catalogEntry.MaxOSVersion))
					{
						// Message
						if (catalogEntry.ShowOSVersionError) faultyEntries.Add(catalogEntry);

						continue;
					}

					if (!LoadConditionHelper.EvalNetFxVersion(catalogEntry.MinNetFxVersion, catalogEntry.MaxNetFxVersion))
					{
						// Message
						if (catalogEntry.ShowNetFxVersionError) faultyEntries.Add(catalogEntry);

						continue;
					}

					// Check for "only check requirements" flag
					if (catalogEntry.RequirementsCheckOnly)
						continue;

					// Add search path
					_AddAssemblySearchPath(catalogEntry.SearchPath);

					// Try loading type from file
					Type type = null;
					if (!string.IsNullOrEmpty(catalogEntry.AssemblyFile) && File.Exists(catalogEntry.AssemblyFile))
					{
						try
						{
							// ignoreCase is true here, while the fallback Type.GetType below is
							// case-sensitive.
							type = Assembly.LoadFrom(catalogEntry.AssemblyFile).GetType(typeName, false, true);
						}
						catch (Exception e)
						{
							var s = string.Format("Loading plugIn '{0}' (type '{1}') from file '{2}' failed. Fallback to standard behaviour.\r\n{3}",
								catalogEntry.Name, catalogEntry.TypeName, catalogEntry.AssemblyFile, e);

							if (!catalogEntry.SuppressLoadErrors) PlugIn.DiagnosticsManager.LogWarning(s);
							else Trace.TraceInformation(s);
						}
					}

					// Try loading type from assembly reference
					if (type == null)
						type = Type.GetType(catalogEntry.TypeName);

					if (type == null)
					{
						var s = String.Format("Unable to load plug-in type {0}", catalogEntry.TypeName);

						if (!catalogEntry.SuppressLoadErrors) PlugIn.DiagnosticsManager.LogError(s);
						else Trace.TraceInformation(s);

						continue;
					}

					// Get type instance
					IPlugIn plugInInstance = Activator.CreateInstance(type) as IPlugIn;
					if (plugInInstance == null)
					{
						var s = String.Format("Unable to instantiate plug-in of type {0}", type.ToString());

						if (!catalogEntry.SuppressLoadErrors) PlugIn.DiagnosticsManager.LogError(s);
						else Trace.TraceInformation(s);

						continue;
					}

					//Remove from faulty entries collection as successfully loaded
					faultyEntries.RemoveAll(entry => string.Equals(entry.Name, catalogEntry.Name, StringComparison.InvariantCultureIgnoreCase));

					// Add plug-in instance
					_AddPlugInInstance(new IPlugInInstanceInfo[]
					{
						new PlugInInstanceInfo
						{ 
							Name = catalogEntry.Name, 
							Instance = plugInInstance, 
							CatalogEntry = catalogEntry
						}
					});
				}
				catch (Exception e)
				{
					PlugIn.DiagnosticsManager.LogError(e);
				}
			}

			// Show error message for faulty entries
			if (faultyEntries != null && faultyEntries.Count > 0)
			{
				string compatibilityError = string.Empty;

				// Conditions are re-evaluated because a single entry may fail several checks, but
				// only the first failing check added it; every applicable message is reported.
				foreach (var catalogEntry in faultyEntries.Where(e => e.ShowInterfaceVersionError || e.ShowClientVersionError || e.ShowOSVersionError || e.ShowNetFxVersionError))
				{
					if (catalogEntry.ShowInterfaceVersionError && catalogEntry.InterfaceVersion != null)
					{
						if (catalogEntry.InterfaceVersion < this.SupportedInterfaceVersionMin || catalogEntry.InterfaceVersion > this.SupportedInterfaceVersionMax)
						{
							// Message
							if (!string.IsNullOrWhiteSpace(catalogEntry.InterfaceVersionErrorMessage))
								compatibilityError += string.Format("\r\n{0} ({1})", catalogEntry.Name, catalogEntry.InterfaceVersionErrorMessage);
							else
								compatibilityError += string.Format("\r\n{0} (Interface version unsupported by draderex.Client. Required: {1}.)", catalogEntry.Name, catalogEntry.InterfaceVersion);
						}
					}

					if (catalogEntry.ShowClientVersionError && !LoadConditionHelper.EvalClientVersion(catalogEntry.MinClientVersion, catalogEntry.MaxClientVersion))
					{
						// Message
						if (!string.IsNullOrWhiteSpace(catalogEntry.ClientVersionErrorMessage))
							compatibilityError += string.Format("\r\n{0} ({1})", catalogEntry.Name, catalogEntry.ClientVersionErrorMessage);
						else
						{
							var versions = new List<string>();
							if (catalogEntry.MinClientVersion != null)
								versions.Add(string.Format("{0} (min)", catalogEntry.MinClientVersion));
							if (catalogEntry.MaxClientVersion != null)
								versions.Add(string.Format("{0} (max)", catalogEntry.MaxClientVersion));

							// With min 5.1 and max 6.0 this reads "Required: 5.1 (min) - 6.0
							// (max)."; with neither set the list is empty.
							compatibilityError += string.Format("\r\n{0} (Unsupported draderex.Client version. Required: {1}.)", catalogEntry.Name, string.Join(" - ", versions));
						}
					}

					if (catalogEntry.ShowOSVersionError && !LoadConditionHelper.EvalOSVersion(catalogEntry.MinOSVersion, catalogEntry.MaxOSVersion))
					{
						// Message
						if (!string.IsNullOrWhiteSpace(catalogEntry.OSVersionErrorMessage))
							compatibilityError += string.Format("\r\n{0} ({1})", catalogEntry.Name, catalogEntry.OSVersionErrorMessage);
						else
						{
							var versions = new List<string>();
							if (catalogEntry.MinOSVersion != null)
								versions.Add(string.Format("{0} (min)", catalogEntry.MinOSVersion));
							if (catalogEntry.MaxOSVersion != null)
								versions.Add(string.Format("{0} (max)", catalogEntry.MaxOSVersion));

							compatibilityError += string.Format("\r\n{0} (Unsupported Operating system version. Required: {1}.)", catalogEntry.Name, string.Join(" - ", versions));
						}
					}

					if (catalogEntry.ShowNetFxVersionError && !LoadConditionHelper.EvalNetFxVersion(catalogEntry.MinNetFxVersion, catalogEntry.MaxNetFxVersion))
					{
						// Message
						if (!string.IsNullOrWhiteSpace(catalogEntry.NetFxVersionErrorMessage))
							compatibilityError += string.Format("\r\n{0} ({1})", catalogEntry.Name, catalogEntry.NetFxVersionErrorMessage);
						else
						{
							var versions = new List<string>();
							if (catalogEntry.MinNetFxVersion != null)
								versions.Add(string.Format("{0} (min)", catalogEntry.MinNetFxVersion));
							if (catalogEntry.MaxNetFxVersion != null)
								versions.Add(string.Format("{0} (max)", catalogEntry.MaxNetFxVersion));

							compatibilityError += string.Format("\r\n{0} (Unsupported .NET Framework version. Required: {1}.)", catalogEntry.Name, string.Join(" - ", versions));
						}
					}
				}

				//Format compatibility error message
				compatibilityError = string.Format(Resources.The_following_plugins_could_not_be_loaded__Please_contact_your_system_administrator____0_, compatibilityError);

				// Log and show the message
				PlugIn.DiagnosticsManager.LogError(compatibilityError);
				// Modal dialog shown during construction, so the constructor blocks until the user
				// closes it.
				MessageBox.Show(compatibilityError, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		#endregion // Plug-In Discovery

		#region IPlugInShutdown Members

		/// <summary>
		/// Calls the shutdown hook for all yet instantiated plug-ins.
		/// </summary>
		void IPlugInShutdown.Shutdown()
		{
			try
			{
				foreach (var hook in this._GetPlugIns<IPlugInShutdown>())
				{
					try
					{
						// Prevent recursion
						if (hook != this)
							hook.Shutdown();
					}
					catch (Exception e)
					{
						PlugIn.DiagnosticsManager.LogError(e);
					}
				}
			}
			catch (Exception e)
			{
				PlugIn.DiagnosticsManager.LogError(e);
			}
		}

		#endregion // IPlugInShutdown Members

		#region Assembly Resolving

		/// <summary>
		/// Assembly-Resolving Event for use in ordinary app domains
		/// </summary>
		private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			return _AssemblyResolve(args.Name, false);
		}

		/// <summary>
		/// Assembly-Resolving Event for use in reflection only app domains
		/// </summary>
		private Assembly CurrentDomain_ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
		{
			return _AssemblyResolve(args.Name, true);
		}

		/// <summary>
		/// Used by both Assembly-Resolving events above
		/// </summary>
		private Assembly _AssemblyResolve(string assemblyName, bool loadReflectionOnly)
		{
			// Get AppDomain base directory
			var ret = AppDomain.CurrentDomain.BaseDirectory;

			// Copy
			var fullAssemblyName = assemblyName;

			// Make sure we have an assembly name
			if (!string.IsNullOrEmpty(assemblyName))
			{
				// Extract assembly display name
				var idx = assemblyName.IndexOf(',');
				if (idx >= 0) assemblyName = assemblyName.Substring(0, idx);

				// Test all [private] assembly search path directories
				foreach (var path in _assemblySearchPath)
				{
					try
					{
						string assemblyFile = Path.Combine(path, assemblyName + ".dll");
						// Relative entries are anchored at the AppDomain base directory; stored
						// entries are already absolute, so this mostly guards against other
						// callers.
						if (!Path.IsPathRooted(assemblyFile)) assemblyFile = Path.Combine(ret, assemblyFile);

						if (File.Exists(assemblyFile))
						{
							// Continue loading the assembly the normal way if available
							if (!loadReflectionOnly)
								return Assembly.LoadFrom(assemblyFile);
							else
								return Assembly.ReflectionOnlyLoadFrom(assemblyFile);
						}
					}
					catch (Exception e)
					{
						// A load failure in one path is logged and the next path is tried.
						PlugIn.DiagnosticsManager.LogError(e);
					}
				}
			}

			// Return null to try other mechanisms as well
			return null;
		}

		/// <summary>
		/// Adds a collection of catalog-supplied path entries to the [private] assembly search path list
		/// </summary>
		private void _AddAssemblySearchPath(string path)
		{
			// Skip empty entries
			if (string.IsNullOrEmpty(path))
				return;

			// Split semicolon-separated paths and add them individually
			_AddAssemblySearchPath(path.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
		}

		/// <summary>
		/// Adds a collection of catalog-supplied paths to the [private] assembly search path list
		/// </summary>
		private void _AddAssemblySearchPath(IEnumerable<string> paths)
		{
			if (paths == null)
				return;

			// Iterate all path entries
			foreach (var path0 in paths)
			{
				var path = path0;

				// Skip empty entries or already added entries
				if (!string.IsNullOrEmpty(path) && !_assemblySearchPath.Contains(path))
				{
					// Relative paths are relative to draderex.Menu.exe base directory 
					// and will be mapped to the draderex.Client work directory!
					if(!Path.IsPathRooted(path))
					{
						// Requires an IAMSSessionProxy single-instance plug-in to be registered
						// before any relative search path is processed; otherwise this throws and
						// the catalog entry is skipped by the caller's catch.
						var draderexClientPath = Path.Combine(_GetPlugIn<IAMSSessionProxy>().LocalBinPath, path);
						var draderexBackendPath = Path.Combine(_GetPlugIn<IAMSSessionProxy>().Backend.BinPath, path);
						var ampGuiPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);

						// Probe order for relative paths: client local bin, then backend bin, then
						// the application base directory; the last is used even if it does not
						// exist, and is then dropped by the check below.
						if (Directory.Exists(draderexClientPath))
							path = draderexClientPath;
						else if (Directory.Exists(draderexBackendPath))
							path = draderexBackendPath;
						else
							path = ampGuiPath;
					}

					// Verify directory
					if(Directory.Exists(path))
					{
						// Make directory always absolute
						path = new DirectoryInfo(path).FullName;

						// Add to list
						_assemblySearchPath.Add(path);

						// Set AppDomainSetup's [private] BinPath, too
						if (string.IsNullOrEmpty(AppDomain.CurrentDomain.SetupInformation.PrivateBinPath))
							AppDomain.CurrentDomain.SetupInformation.PrivateBinPath = path;
							else
							AppDomain.CurrentDomain.SetupInformation.PrivateBinPath += ";" + path;
					}
				}
			}
		}

		#endregion // Assembly Resolving

		#region ISettingsSupported Members

		bool ISettingsSupported.PersistSettingsSupported
		{
			get 
			{
				return false;
			}
		}

		void ISettingsSupported.Load(Dictionary<string, string> settings)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		Dictionary<string, string> ISettingsSupported.Save()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		bool ISettingsSupported.UIControlSupported
		{
			get 
			{
				return true;
			}
		}

		Control ISettingsSupported.UIControl
		{
			get 
			{
				// Check if settings control is disposed or unitialized
				if (_settingsUIControl == null || _settingsUIControl.IsDisposed)
					_settingsUIControl = new PlugInManagerSettingsControl(_plugInInstanceInfos.ToArray());

				return _settingsUIControl;
			}
		}

		string ISettingsSupported.UIControlCaption
		{
			get 
			{
				return draderex.Menu.Core.Properties.Resources.Loaded_PlugIns;
			}
		}

		int ISettingsSupported.UIControlMergeOrder
		{
			get 
			{
				return 1000;
			}
		}

		System.Drawing.Image ISettingsSupported.UIControlIcon
		{
			get
			{
				return Resources.ExtWizrdUi174.ToBitmap();
			}
		}

		void ISettingsSupported.ApplyUIChanges()
		{
			// Dropping the reference forces a fresh control with the current plug-in list on next
			// access.
			_settingsUIControl = null;
		}

		void ISettingsSupported.DiscardUIChanges()
		{
			_settingsUIControl = null;
		}

		#endregion

		#region Supported Interface Versions

		private List<Version> _supportedInterfaceVersions = new List<Version>();

		/// <summary>
		/// Catalog entries with an InterfaceVersion outside this range, inclusive, are rejected;
		/// the upper bound tracks this assembly's own version.
		/// </summary>
		public Version SupportedInterfaceVersionMin { get; } = new Version("4.0.54.0");
		public Version SupportedInterfaceVersionMax { get; } = Assembly.GetExecutingAssembly().GetName().Version;

		#endregion // Supported Interface Versions
	}
}
