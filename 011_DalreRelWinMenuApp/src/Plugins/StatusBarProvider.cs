/*
 * Hosts the main window's status bar and its one persisted setting, whether the bar is visible.
 * The constructor publishes the instance through PlugIn.StatusBarProvider, and Register creates
 * the bar and adds it to the MDI parent form. Load then applies the stored visibility, so Register
 * must run before Load. Reset restores the default text, which comes from a resource string for
 * older sessions or from an expanded configuration value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinStatusBar;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using DalreRel.Win.MenuApp.Properties;
using System.Drawing;
using DalreRel.Win.MenuApp.Resources;

namespace DalreRel.Win.MenuApp.Plugins
{
    public class StatusBarProvider : IStatusBarProvider, IPlugIn, IPlugInManagerRegister, ISettingsSupported
    {
        private UltraStatusBar _statusBar; // Status bar control withitng the main window.
        private StatusBarProviderSettingsControl _statusBarProviderSettingsControl = null;
        /// <summary>
        /// True when no valid stored value exists. It changes only in Load and ApplyUIChanges.
        /// </summary>
        private bool _displayStatusBar;
        /// <summary>
        /// Null until first read. After that the trimmed value, possibly empty, is cached, so the
        /// session is asked only once.
        /// </summary>
        private string _systemInfoConfig;

        public StatusBarProvider()
        {
            PlugIn.StatusBarProvider = this;
        }

        private string _GetStatusBarDefaultMessage()
        {
            // Sessions below version 4.2 never get the configuration query and use the fixed
            // resource message instead.
            if (PlugIn.DRADEREXSessionProxy.Version < new Version(4, 2, 0, 0)) // draderex.Environment.Services 4.1.x does not support system info config param.
            {
                return Strings.StatusBarDefaultMessage;
            }

            if (_systemInfoConfig == null)
            {
                _systemInfoConfig = (PlugIn.DRADEREXSessionProxy.GetConfigParam(string.Empty, "STATUS_BAR_SYSTEM_INFO", string.Empty) ?? string.Empty).Trim();
            }

            if (!string.IsNullOrEmpty(_systemInfoConfig))
            {
                // The raw value is cached, but it is expanded again on every call.
                return PlugIn.DRADEREXSessionProxy.ExpandSystemEnvironment(_systemInfoConfig);
            }
            // An empty configuration value gives an empty status text, not the resource message.
            return string.Empty;
        }

        void IStatusBarProvider.Reset()
        {
            if (_statusBar != null)
            {
                _statusBar.Text = _GetStatusBarDefaultMessage();

                _statusBar.Visible = _displayStatusBar;
            }
        }

        string IStatusBarProvider.Text
        {
            get
            {
                if (_statusBar != null)
                {
                    return _statusBar.Text;
                }
                return null;
            }
            set
            {
                // Skips the assignment when the text is unchanged. Before Register the setter does
                // nothing, and the getter returns null.
                if (_statusBar != null && _statusBar.Text != value)
                {
                    _statusBar.Text = value;
                }
            }
        }

        void IPlugInManagerRegister.Register(IPlugInManager plugInManager)
        {
            // PlugIn.MdiParentForm must already be set when this runs.
            Form mdiParentForm = PlugIn.MdiParentForm.Form;

            _statusBar = new UltraStatusBar();
            _statusBar.Location = new Point(0, 681);
            _statusBar.Name = "statusBar";
            _statusBar.Size = new Size(1016, 23);
            _statusBar.TabIndex = 0;

            mdiParentForm.Controls.Add(_statusBar);
        }

        bool ISettingsSupported.PersistSettingsSupported
        {
            get
            {
                return true;
            }
        }

        void ISettingsSupported.Load(Dictionary<string, string> settings)
        {
            settings = settings ?? new Dictionary<string, string>();

            // A missing or unparsable value shows the bar. On failure TryParse sets the field to
            // false, and the next line overwrites that with true.
            if (!settings.ContainsKey("DisplayStatusBar") || !bool.TryParse(settings["DisplayStatusBar"], out _displayStatusBar))
            {
                _displayStatusBar = true;
            }

            _statusBar.Visible = _displayStatusBar;
        }

        Dictionary<string, string> ISettingsSupported.Save()
        {
            var settings = new Dictionary<string, string>();
            settings.Add("DisplayStatusBar", _displayStatusBar.ToString());

            return settings;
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
                if (_statusBarProviderSettingsControl == null || _statusBarProviderSettingsControl.IsDisposed)
                {
                    _statusBarProviderSettingsControl = new StatusBarProviderSettingsControl();
                }
                _DiscardUIChanges();

                return _statusBarProviderSettingsControl;
            }
        }

        string ISettingsSupported.UIControlCaption
        {
            get
            {
                return Strings.Status_Bar;
            }
        }

        int ISettingsSupported.UIControlMergeOrder
        {
            get { return 50; }
        }

        Image ISettingsSupported.UIControlIcon
        {
            get { return Properties.Resources.EditTable; }
        }

        void ISettingsSupported.ApplyUIChanges()
        {
            if (_statusBarProviderSettingsControl != null)
            {
                // Applied to the bar at once, and written to disk the next time the settings
                // provider saves.
                _displayStatusBar = _statusBarProviderSettingsControl.DisplayStatusBar;
                _statusBar.Visible = _displayStatusBar;
            }
        }

        void ISettingsSupported.DiscardUIChanges()
        {
            _DiscardUIChanges();
        }

        private void _DiscardUIChanges()
        {
            if (_statusBarProviderSettingsControl != null)
            {
                // The control is refilled with the applied value before the disposal check.
                _statusBarProviderSettingsControl.DisplayStatusBar = _displayStatusBar;

                if (_statusBarProviderSettingsControl.IsDisposed)
                {
                    _statusBarProviderSettingsControl = null;
                }
            }
        }
    }
}
