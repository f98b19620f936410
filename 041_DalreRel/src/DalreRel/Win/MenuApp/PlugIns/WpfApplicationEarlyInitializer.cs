/*
 * Makes sure a WPF Application object with a main window exists as soon as the plug-in is
 * constructed. It also exposes one persisted setting that switches WPF rendering for the whole
 * process between software-only and default mode. The setting comes in through Load and goes out
 * through Save as "True" or "False". It also passes through a settings control, which
 * ApplyUIChanges reads and DiscardUIChanges resets. Hardware acceleration is disabled by default.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;

using DalreRel.Win.MenuApp.PlugIns.Properties;
using draderex.Menu.Core.Interfaces;

using Application = System.Windows.Application;
using Resources = DalreRel.Win.MenuApp.PlugIns.Properties.Resources;

namespace DalreRel.Win.MenuApp.PlugIns
{
    /// <summary>
    /// This class is involved in the activation of the WPF runtime and thus must not
    /// query other PlugIns. The order of the creation of the PlugIns is not guaranteed.
    /// </summary>
    public class WpfApplicationEarlyInitializer : IPlugIn, ISettingsSupported
    {
        #region PlugIn implementation

        #region Settings

        private const string WpfSettings_DisableGPUHardwareAcceleration = "DisableGPUHardwareAcceleration";

        private WpfSettingsControl _settingsControl;
        /// <summary>
        /// Defaults to true, so software-only rendering applies unless a loaded setting says
        /// otherwise.
        /// </summary>
        private bool _disableGPUHardwareAcceleration = true;
        #endregion

        public WpfApplicationEarlyInitializer()
        {
            _InitWpfApplication();
        }

        private static void _InitWpfApplication()
        {
            // An Application is created only when none exists, because WPF allows one Application
            // per AppDomain; the new instance registers itself as Application.Current.
            if(Application.Current == null)
            {
                new Application();

                Application.Current.MainWindow = new Window();
            }
        }

        void ISettingsSupported.ApplyUIChanges() {
            if (_settingsControl != null) {
                // Changes from the control are taken only while its render mode option is enabled;
                // otherwise the stored value and the render mode stay as they were.
                if (_settingsControl.RenderModeEnabled) {
                    _disableGPUHardwareAcceleration = _settingsControl.GPUHardwareAccelerationDisabled;
                    ApplySettings();
                }
            }
        }

        void ISettingsSupported.DiscardUIChanges() {
            _DiscardUIChanges();
        }

        private void _DiscardUIChanges() {
            if (_settingsControl != null) {
                _settingsControl.RenderModeEnabled = true;
                _settingsControl.GPUHardwareAccelerationDisabled = _disableGPUHardwareAcceleration;

                // A disposed control is dropped so that UIControl builds a new one next time.
                if (_settingsControl.IsDisposed) {
                    _settingsControl = null;
                }
            }
        }

        bool ISettingsSupported.PersistSettingsSupported {
            get { return true; }
        }

        void ISettingsSupported.Load(Dictionary<string, string> settings) {
            if (settings.ContainsKey(WpfSettings_DisableGPUHardwareAcceleration)) {
                // A missing key keeps the current value, but an unparsable one makes TryParse
                // write false, which turns acceleration back on.
                bool.TryParse(settings[WpfSettings_DisableGPUHardwareAcceleration], out _disableGPUHardwareAcceleration);
            }
            // Applied even when no key is present, so the default takes effect at load.
            ApplySettings();
        }

        Dictionary<string, string> ISettingsSupported.Save() {
            var settings = new Dictionary<string, string>();
            // Interpolation writes bool.ToString, "True" or "False", which bool.TryParse in Load
            // reads back.
            settings[WpfSettings_DisableGPUHardwareAcceleration] = $"{_disableGPUHardwareAcceleration}";
            return settings;
        }

        Control ISettingsSupported.UIControl {
            get {
                // The control is recreated after disposal and reset to the stored value every time
                // it is handed out, so unsaved edits from an earlier showing are lost.
                if (_settingsControl == null || _settingsControl.IsDisposed) {
                    _settingsControl = new WpfSettingsControl();
                }

                // discard changes - if there are any
                _DiscardUIChanges();

                return _settingsControl;
            }
        }

        string ISettingsSupported.UIControlCaption {
            get { return Resources.RenderMode; }
        }

        Image ISettingsSupported.UIControlIcon {
            get { return Resources.FullScreen; }
        }

        int ISettingsSupported.UIControlMergeOrder {
            get { return 12; }
        }

        bool ISettingsSupported.UIControlSupported {
            get { return true; }
        }

        private void ApplySettings() {
            if (_disableGPUHardwareAcceleration) {
                // ProcessRenderMode applies to every WPF window in the process, not just one.
                RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
            }
            else {
                RenderOptions.ProcessRenderMode = RenderMode.Default;
            }
        }
        #endregion
    }
}
