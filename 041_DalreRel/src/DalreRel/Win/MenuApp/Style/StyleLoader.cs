using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Infragistics;
using Infragistics.Win;
using Infragistics.Win.AppStyling;

using draderex.Menu.Core;
using draderex.Menu.Core.Foundation;
using static draderex.Menu.Core.Foundation.PlugIn;
using draderex.Menu.Core.Interfaces;

using DalreRel.Win.MenuApp.PlugIns.Properties;

namespace DalreRel.Win.MenuApp.Style
{
    /// <summary>
    /// Enables the loading and unloading of UltraWinAppStyle styles.
    /// </summary>
    public class StyleLoader
        : IPlugIn, IMenuExtension, ISettingsSupported
    {
        #region Plug-In Interface

        /// <summary>
        /// Allows the plug-in to add menu items to the menu of the active window.
        /// </summary>
        /// <param name="child">A reference to the active parent window. May be null for
        /// child windows that have not yet been applied to a parent window.</param>
        /// <param name="menuName">The name of the menu to add a menu item to.</param>
        /// <param name="manager">IToolbarsManager implementation to use for menu item
        /// creation.</param>
        /// <param name="tools">IToolboar implementation to use for menu item creation.
        /// </param>
        bool IMenuExtension.ExtendMenu(IMdiChildForm child, string menuName, IToolbarsManager manager, IToolbar tools)
        {
            // The style menu exists only in development mode and only on the "Development" menu.
            if (DRADEREXSessionProxy.Parameters.DevelopmentEnabled && (menuName == "Development"))
            {
                // The embedded group is built once; later calls reuse it, while the three single
                // tools are created on every call.
                if (!tools.ContainsKey(menuKeyEmbedded))
                {
                    IToolGroup group = tools.CreateToolGroup(menuKeyEmbedded, "Embedded Styles", 1000, false);

                    tools[menuKeyEmbedded].IsFirstInGroup = true;

                    List<string> styleNames = new List<string>();
                    string[] assemblyResourceNames = Assembly.GetExecutingAssembly().GetManifestResourceNames();

                    foreach (string resourceName in assemblyResourceNames)
                    {
                        // Only resources under the styles prefix count as styles.
                        if (resourceName.StartsWith(thisStylesNamespace))
                        {
                            // Strips the last dot's extension, then the prefix, e.g.
                            // "...Resources.Styles.draderex95.isl" gives "draderex95".
                            string styleName = resourceName.Substring(0, resourceName.LastIndexOf('.'));
                            styleName = styleName.Substring(thisStylesNamespace.Length);

                            styleNames.Add(styleName);
                        }
                    }

                    // Sorted so the menu lists styles alphabetically, not in manifest order.
                    styleNames.Sort();

                    foreach (string styleName in styleNames)
                    {
                        // The key is the group key, the separator and the style name;
                        // ProcessMenuClick splits it the same way.
                        group.Tools.CreateTool(menuKeyEmbedded + separator + styleName, styleName, 0, false);
                    }
                }

                tools.CreateTool(menuKeyDefault, "Load Default Style", 1000, false);
                tools.CreateTool(menuKeyDisable, "Disable Styles", 1000, false);
                tools.CreateTool(menuKeyLoad, "Load Style From File...", 1000, false);
            }

            return true;
        }

        /// <summary />
        bool IMenuExtension.ProcessMenuClick(IMdiChildForm child, ITool tool)
        {
            if (DRADEREXSessionProxy.Parameters.DevelopmentEnabled)
            {
                string key = tool.Key;

                // Embedded style keys are recognised by prefix, so style names may contain any
                // characters after the separator.
                if (key.StartsWith(menuKeyEmbedded + separator))
                {
                    string name = key.Substring(menuKeyEmbedded.Length + separator.Length);

                    try
                    {                        
                        // A missing resource yields a null stream, so the load fails and is
                        // swallowed.
                        StyleManager.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream(
                            string.Format("{0}{1}.isl", thisStylesNamespace, name)));                        
                    }
                    catch
                    { }

                    // Returning false marks the click as handled here.
                    return false;
                }
                else if (key == menuKeyLoad)
                {
                    OpenFileDialog ofd = new OpenFileDialog();

                    ofd.AddExtension = true;
                    // A non-existing name can be typed, so existence is checked after the dialog
                    // instead.
                    ofd.CheckFileExists = false;
                    ofd.CheckPathExists = true;
                    ofd.DefaultExt = "isl";
                    ofd.DereferenceLinks = true;
                    ofd.Filter = "*.isl|*.isl";
                    ofd.FilterIndex = 0;
                    // Starts in the last directory a style loaded from, or the current directory
                    // the first time.
                    ofd.InitialDirectory = lastStyleDir ?? Environment.CurrentDirectory;
                    ofd.Title = "Load Style";

                    DialogResult status = ofd.ShowDialog();

                    if ((status != DialogResult.Cancel) && File.Exists(ofd.FileName))
                    {
                        try
                        {
                            StyleManager.Load(ofd.FileName);
                            // The directory is remembered only after a load succeeds.
                            lastStyleDir = new FileInfo(ofd.FileName).DirectoryName;
                        }
                        catch
                        { }
                    }

                    return false;
                }
                else if (key == menuKeyDefault)
                {
                    LoadDefaultStyle();

                    return false;
                }
                else if (key == menuKeyDisable)
                {
                    StyleManager.Reset();

                    return false;
                }
            }

            // Clicks not handled here, or made outside development mode, pass on.
            return true;
        }

        #endregion  // Plug-In Interface

        #region ISettingsSupported Members

        /// <summary>
        /// Initializes the plug-in settings.
        /// </summary>
        void ISettingsSupported.Load(Dictionary<string, string> settings)
        {
            if (settings.ContainsKey("DefaultStyle"))
            {
                defaultStyle = settings["DefaultStyle"];
            }
            else
            {
                // Without a saved entry, "draderex50" is used; LoadDefaultStyle maps it to a
                // version-specific style.
                defaultStyle = "draderex50";
            }

            // A missing or unparseable value falls back to Default.
            if (!settings.ContainsKey("UserSelectedStyle") ||
                !Enum.TryParse<UserSelectedStyle>(settings["UserSelectedStyle"], out selectedStyle))
            {
                selectedStyle = UserSelectedStyle.Default;
            }

            if (!settings.ContainsKey("HighContrastDisplayEnabled") ||
                !bool.TryParse(settings["HighContrastDisplayEnabled"], out highContrastDisplayEnabled))
            {
                highContrastDisplayEnabled = false;
            }

            // Applies the loaded settings at once.
            LoadDefaultStyle();
        }

        /// <summary>
        /// Indicates if the settings persistence is supported by this plug-in.
        /// </summary>
        bool ISettingsSupported.PersistSettingsSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Saves the plug-in settings.
        /// </summary>
        Dictionary<string, string> ISettingsSupported.Save()
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();

            settings.Add("DefaultStyle", defaultStyle);
            settings.Add("UserSelectedStyle", selectedStyle.ToString());
            settings.Add("HighContrastDisplayEnabled", highContrastDisplayEnabled.ToString());

            return settings;
        }

        /// <summary>
        /// A UserControl for the Settings Dialog. If null, the plugin has no UI to display.
        /// </summary>
        Control ISettingsSupported.UIControl
        {
            get
            {
                // A fresh control is made if none exists or the previous dialog disposed it.
                if ((styleSettingsControl == null) || styleSettingsControl.IsDisposed)
                {
                    styleSettingsControl = new StyleSettingsControl();
                }

                // The control always opens showing the stored settings, not leftover unsaved
                // edits.
                this.DiscardUIChanges();

                return styleSettingsControl;
            }
        }

        /// <summary />
        string ISettingsSupported.UIControlCaption
        {
            get
            {
                return Resources.Theme;
            }
        }

        /// <summary>
        /// The merge order in the settings dialog.
        /// </summary>
        int ISettingsSupported.UIControlMergeOrder
        {
            get
            {
                return 3;
            }
        }

        /// <summary />
        Image ISettingsSupported.UIControlIcon
        {
            get
            {
                return Resources.Table;
            }
        }

        public bool UIControlSupported
        {
            get
            {
                // Only sessions older than 9.5 support the settings UI.
                return (DRADEREXSessionProxy.Version < new Version(9, 5, 00));
            }
        }

        /// <summary />
        void ISettingsSupported.ApplyUIChanges()
        {
            if (styleSettingsControl != null)
            {
                selectedStyle = styleSettingsControl.SelectedStyle;
                highContrastDisplayEnabled = styleSettingsControl.HighContrastDisplayEnabled;
            }

            // Reapplied even with no control, so the current settings take effect.
            LoadDefaultStyle();
        }

        /// <summary />
        void ISettingsSupported.DiscardUIChanges()
        {
            this.DiscardUIChanges();
        }

        #endregion  // ISettingsSupported Members

        #region Private Methods

        private void DiscardUIChanges()
        {
            if (styleSettingsControl != null)
            {
                styleSettingsControl.SelectedStyle = selectedStyle;
                styleSettingsControl.HighContrastDisplayEnabled = highContrastDisplayEnabled;

                // A disposed control is dropped so the next UIControl call rebuilds it.
                if (styleSettingsControl.IsDisposed)
                {
                    styleSettingsControl = null;
                }
            }
        }

        /// <summary>
        /// Loads the default style, if one is available.
        /// </summary>
        private void LoadDefaultStyle()
        {
            // Office2007 is handled like Default; ClassicDRADEREX removes all styling.
            if (selectedStyle == UserSelectedStyle.Default || selectedStyle == UserSelectedStyle.Office2007)
            {
                if (!string.IsNullOrEmpty(defaultStyle))
                {
                    try
                    {
                        string style = defaultStyle;

                        // "draderex50" maps to "draderex95" from 9.5 on; the next check then no
                        // longer matches, so 9.5 never becomes "draderex60".
                        if (string.Equals(style, "draderex50", StringComparison.InvariantCultureIgnoreCase) &&
                            DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
                        {
                            style = "draderex95";
                        }

                        // For 6.0 up to before 9.5, "draderex50" becomes "draderex60".
                        if (string.Equals(style, "draderex50", StringComparison.InvariantCultureIgnoreCase) &&
                            DRADEREXSessionProxy.Version >= new Version(6, 0, 0))
                        {
                            style = "draderex60";
                        }

                        string styleOverride = GetStyleOverride();

                        // A "Theme" parameter from the client overrides both the saved and the
                        // version-mapped style.
                        if (styleOverride != null)
                        {
                            style = styleOverride;
                        }

                        // The style value may be a file path; otherwise it is an embedded resource
                        // name.
                        if (File.Exists(style))
                        {
                            StyleManager.Load(style);
                        }
                        else
                        {
                            // An unknown embedded name, compared case-insensitively, falls back to
                            // "draderex95".
                            if (!Assembly.GetExecutingAssembly().GetManifestResourceNames().Any(
                                    name => string.Equals(thisStylesNamespace + style + ".isl",
                                        name, StringComparison.OrdinalIgnoreCase)))
                            {
                                style = "draderex95";
                            }

                            StyleManager.Load(Assembly.GetExecutingAssembly().
                                GetManifestResourceStream(string.Format("{0}{1}.isl",
                                    thisStylesNamespace, style)));
                        }
                    }
                    catch
                    {}
                }
            }
            else if (selectedStyle == UserSelectedStyle.ClassicDRADEREX)
            {
                StyleManager.Reset();
            }
        }

        private string GetStyleOverride()
        {
            // Returns null when no override is set, keeping the chosen style.
            return DRADEREXSessionProxy.Client.GetParam(null, "Theme", null, true);
        }

        #endregion  // Private Methods

        #region Private Types

        /// <summary>
        /// The styles a user can select.
        /// </summary>
        public enum UserSelectedStyle
        {
            /// <summary>
            /// The numeric values are fixed; settings are stored by name via ToString, so renaming
            /// a member breaks stored settings.
            /// </summary>
            Default = 0,
            ClassicDRADEREX = 1,
            Office2007 = 2
        }

        #endregion  // Private Types

        #region Private Data Members

        // Menu key of the embedded styles group.
        private const string menuKeyEmbedded = "StyleLoader_Embedded";

        // Separates the embedded styles group key from the style name.
        private const string separator = "_#";

        // Menu key for loading the default style.
        private const string menuKeyDefault = "StyleLoader_Default";

        // Menu key for disabling styles.
        private const string menuKeyDisable = "StyleLoader_Disable";

        // Menu key for loading a style from a file.
        private const string menuKeyLoad = "StyleLoader_LoadFromFile";

        // Resource name prefix of the embedded styles.
        private const string thisStylesNamespace = "DalreRel.Win.MenuApp.PlugIns.Resources.Styles.";

        // The default style.
        private string defaultStyle;

        // The style selected by the user.
        private UserSelectedStyle selectedStyle;

        // The high contrast display mode.
        private bool highContrastDisplayEnabled;

        // The style Settings UI window.
        private StyleSettingsControl styleSettingsControl;

        // The last style directory used.
        private string lastStyleDir;

        #endregion  // Private Data Members
    }
}
