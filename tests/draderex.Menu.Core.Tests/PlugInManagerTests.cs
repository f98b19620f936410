/*
 * Writes plug-in catalog files (.amsplugin XML) into a temp folder named by the
 * draderexClientPluginPath variable, then builds a PlugInManager that reads them. Each entry names
 * a type with its assembly name, an optional PublicKeyToken and the assembly path, plus optional
 * gate elements for interface version, minimum host version and config params. The tests check
 * which entries become plug-ins through PlugIn.GetPlugIn, and what the manager's settings page and
 * version range report. Every test starts from Services.Reset.
 */
using System;
using System.IO;
using System.Linq;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using Xunit;

namespace draderex.Menu.Core.Tests
{
	/// <summary>
	/// Each sample interface is marked single-instance, so GetPlugIn can return the one loaded
	/// instance for it.
	/// </summary>
	[PlugInSingleInstance] public interface ISamplePlugIn : IPlugIn { }
	[PlugInSingleInstance] public interface IUnsignedPlugIn : IPlugIn { }
	[PlugInSingleInstance] public interface INewerClientPlugIn : IPlugIn { }
	[PlugInSingleInstance] public interface IConfiguredPlugIn : IPlugIn { }
	[PlugInSingleInstance] public interface INewerInterfacePlugIn : IPlugIn { }

	public class SamplePlugIn : ISamplePlugIn { }
	public class UnsignedPlugIn : IUnsignedPlugIn { }
	public class NewerClientPlugIn : INewerClientPlugIn { }
	public class ConfiguredPlugIn : IConfiguredPlugIn { }
	public class NewerInterfacePlugIn : INewerInterfacePlugIn { }

	[Collection("PlugIn services")]
	public class PlugInManagerTests : IDisposable
	{
		private readonly string _dir = Path.Combine(Path.GetTempPath(), "amsplugin-" + Guid.NewGuid().ToString("N"));

		public PlugInManagerTests()
		{
			Services.Reset();
			// The "sub" folder lets the first test place its catalog one level down.
			Directory.CreateDirectory(Path.Combine(_dir, "sub"));
			// Set per test and cleared in Dispose, so a manager built elsewhere does not pick up
			// these catalogs.
			Environment.SetEnvironmentVariable("draderexClientPluginPath", _dir);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("draderexClientPluginPath", null);
			Directory.Delete(_dir, true);
		}

		/// <summary>
		/// Builds e.g. "&lt;plugin&gt;&lt;Type&gt;Ns.SamplePlugIn, AsmName,
		/// PublicKeyToken=t&lt;/Type&gt;&lt;Assembly&gt;path&lt;/Assembly&gt;extra&lt;/plugin&gt;";
		/// a null token leaves the PublicKeyToken part out.
		/// </summary>
		private static string Entry(Type type, string token, string extra)
		{
			return string.Format("<plugin><Type>{0}, {1}{2}</Type><Assembly>{3}</Assembly>{4}</plugin>",
				type.FullName, type.Assembly.GetName().Name, token == null ? "" : ", PublicKeyToken=" + token, type.Assembly.Location, extra);
		}

		private void WriteCatalog(string relativePath, params string[] entries)
		{
			File.WriteAllText(Path.Combine(_dir, relativePath), "<Plugins>" + string.Concat(entries) + "</Plugins>");
		}

		[Fact]
		public void Catalog_LoadsListedPlugIns_AndSkipsEntriesFailingTheGates()
		{
			// "0" makes the DMS.PREVIEW gate fail for the entry that names it.
			Services.ConfigParams["DMS.PREVIEW"] = "0";
			WriteCatalog("sub/test.amsplugin",
				Entry(typeof(SamplePlugIn), "e9f87b8dc7233a56", "<InterfaceVersion>4.0.54.0</InterfaceVersion>"),
				Entry(typeof(UnsignedPlugIn), null, ""),
				Entry(typeof(NewerClientPlugIn), "570f9755f3af19e3", "<MinDraderexVersion>9.5</MinDraderexVersion>"),
				Entry(typeof(ConfiguredPlugIn), "570f9755f3af19e3", "<ConfigParams>DMS.PREVIEW</ConfigParams>"),
				Entry(typeof(NewerInterfacePlugIn), "e9f87b8dc7233a56", "<InterfaceVersion>4.1</InterfaceVersion>"));

			// The last flag makes the manager read the catalogs; the one in "sub" is found, so
			// subfolders are searched.
			new PlugInManager(Services.Version, false, false, true);

			Assert.IsType<SamplePlugIn>(PlugIn.GetPlugIn<ISamplePlugIn>());
			Assert.Null(PlugIn.GetPlugIn<IUnsignedPlugIn>());
			Assert.Null(PlugIn.GetPlugIn<INewerClientPlugIn>());
			Assert.Null(PlugIn.GetPlugIn<IConfiguredPlugIn>());
			Assert.Null(PlugIn.GetPlugIn<INewerInterfacePlugIn>());
			// The manager registers itself as the IPlugInManager plug-in.
			Assert.Same(PlugInManager.Current, PlugIn.GetPlugIn<IPlugInManager>());
		}

		[Fact]
		public void Catalog_LoadsEntriesWhoseConditionsHold()
		{
			// At host 9.5 the 9.5 minimum passes, so that bound is inclusive, and "1" lets the
			// config gate pass.
			Services.Version = new Version(9, 5, 0, 0);
			Services.ConfigParams["DMS.PREVIEW"] = "1";
			WriteCatalog("test.amsplugin",
				Entry(typeof(NewerClientPlugIn), "570f9755f3af19e3", "<MinDraderexVersion>9.5</MinDraderexVersion>"),
				Entry(typeof(ConfiguredPlugIn), "570f9755f3af19e3", "<ConfigParams>DMS.PREVIEW</ConfigParams>"));

			new PlugInManager(Services.Version, false, false, true);

			Assert.IsType<NewerClientPlugIn>(PlugIn.GetPlugIn<INewerClientPlugIn>());
			Assert.IsType<ConfiguredPlugIn>(PlugIn.GetPlugIn<IConfiguredPlugIn>());
		}

		[Fact]
		public void SettingsPage_ListsLoadedPlugIns()
		{
			var sample = new SamplePlugIn();
			// Plug-ins passed to the constructor are loaded without any catalog and appear on the
			// settings page.
			ISettingsSupported settings = new PlugInManager(Services.Version, false, false, false, sample);

			Assert.Equal("Loaded PlugIns", settings.UIControlCaption);
			Assert.NotNull(settings.UIControlIcon);
			// The list box is a child of the page's first control.
			var list = settings.UIControl.Controls[0].Controls.OfType<System.Windows.Forms.ListBox>().Single();
			Assert.Contains(list.Items.Cast<object>(), item => item.ToString().StartsWith("SamplePlugIn ("));
			// Entries read "name (version)"; the manager shows 4.0.54.0.
			Assert.Contains(list.Items.Cast<object>(), item => item.ToString().StartsWith("PlugInManager (4.0.54.0)"));
		}

		[Fact]
		public void InterfaceVersion_IsTheAssemblyVersion_AtLeastTheCatalogMinimum()
		{
			var manager = new PlugInManager(Services.Version, false, false, false);

			// The maximum supported interface version is the manager assembly's own version.
			Assert.Equal(typeof(PlugInManager).Assembly.GetName().Version, manager.SupportedInterfaceVersionMax);
			Assert.True(manager.SupportedInterfaceVersionMax >= manager.SupportedInterfaceVersionMin);
		}
	}
}
