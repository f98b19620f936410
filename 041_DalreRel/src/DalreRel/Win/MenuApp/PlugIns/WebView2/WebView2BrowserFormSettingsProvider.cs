/*
 * Holds the WebView2 browser settings: zoom level, whether developer tools may be opened, and
 * whether they open automatically. Register computes the developer tools permission from the
 * session parameters and an environment variable. Load and Save carry only the zoom and auto-open
 * values through a name-to-string dictionary. The settings UI members return false, null or 0, so
 * no configuration control is offered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.PlugIns.WebView2
{
    /// <summary>
    /// 用于获取WebView2浏览器窗口的一些设置
    /// </summary>
    public class WebView2BrowserFormSettingsProvider : ISettingsSupported, IPlugInManagerRegister
    {
        /// <summary>
        /// Filled by Load from the "OpticalZoom" entry, and set to 100 when that entry is missing
        /// or not an integer.
        /// </summary>
        private int _opticalZoom;
        /// <summary>
        /// 浏览器缩放比
        /// </summary>
        public int OpticalZoom
        {
            get { return _opticalZoom; }
            set { _opticalZoom = value; }
        }

        /// <summary>
        /// Only Register writes this value. The property has no setter and Load and Save skip it,
        /// so it is recomputed each session and never persisted.
        /// </summary>
        public bool _enableDevToolsWindow;
        /// <summary>
        /// 是否允许打开浏览器的开发工具窗口
        /// </summary>
        public bool EnableDevToolsWindow
        {
            get { return _enableDevToolsWindow; }
        }

        public bool _autoOpenDevToolsWindow;
        /// <summary>
        /// 打开浏览器窗口时自动打开"开发工具"窗口，EnableDevToolsWindow=true时起效
        /// </summary>
        public bool AutoOpenDevToolsWindow
        {
            get { return _autoOpenDevToolsWindow; }
            set { _autoOpenDevToolsWindow = value; }
        }

        #region IPlugInManagerRegister Members

        /// <summary>
        /// 注册有关浏览器窗口的插件
        /// </summary>
        public void Register(IPlugInManager plugInManager)
        {
            // 是否允许显示浏览器窗口的开发工具
            _enableDevToolsWindow = PlugIn.DRADEREXSessionProxy.Parameters.DevelopmentEnabled;
            // ExpandEnvironmentVariables leaves an undefined variable as its literal "%...%" text,
            // which never equals "true". So DevelopmentEnabled false with the variable set to
            // "TRUE" yields true, and with the variable unset yields false.
            _enableDevToolsWindow |= string.Equals(Environment.ExpandEnvironmentVariables("%draderexClientBrowserDevTools%"), "true", StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region ISettingsSupported Members

        /// <summary>
        /// 是否支持此设置
        /// </summary>
        public bool PersistSettingsSupported
        {
            // Returning true makes Load and Save the way these values are persisted.
            get { return true; }
        }

        /// <summary>
        /// 是否支持Win32/.net界面
        /// </summary>
        public bool UIControlSupported => false;

        /// <summary>
        /// 得到一个.NET Win32界面控件，用于完整性配置修改
        /// </summary>
        public Control UIControl => null;

        /// <summary>
        /// 控件标题
        /// </summary>
        public string UIControlCaption => null;

        /// <summary>
        /// 控件顺序号
        /// </summary>
        public int UIControlMergeOrder => 0;

        /// <summary>
        /// 得到一个Image，用于显示在树图标
        /// </summary>
        public Image UIControlIcon => null;

        /// <summary>
        /// 应用完整性控件上的修改到实现类
        /// </summary>
        public void ApplyUIChanges()
        {
        }

        /// <summary>
        /// 放弃完整性控件上的修改到实现类
        /// </summary>
        public void DiscardUIChanges()
        {
        }

        /// <summary>
        /// 读取设置
        /// </summary>
        /// <param name="settings">设置,格式为[节点Name]="节点Value"</param>
        public void Load(Dictionary<string, string> settings)
        {
            // A null dictionary is treated as empty, so both values fall back to their defaults.
            settings = settings == null ? new Dictionary<string, string>() : settings;

            // A failed TryParse writes 0 into the field, so the default must be assigned
            // afterwards: "125" gives 125, while "abc" or a missing key gives 100.
            if (!settings.ContainsKey("OpticalZoom") || !int.TryParse(settings["OpticalZoom"], out _opticalZoom))
            {
                _opticalZoom = 100;
            }

            // bool.TryParse accepts "True" or "false" in any case; anything else, or a missing
            // key, leaves false.
            if (!settings.ContainsKey("AutoOpenDevToolsWindow") || !bool.TryParse(settings["AutoOpenDevToolsWindow"], out _autoOpenDevToolsWindow))
            {
                _autoOpenDevToolsWindow = false;
            }
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        /// <returns>设置XML，格式为[节点Name]="节点Value"</returns>
        public Dictionary<string, string> Save()
        {
            var result = new Dictionary<string, string>();
            result.Add("OpticalZoom", OpticalZoom.ToString());
            // bool.ToString produces "True" or "False", which bool.TryParse in Load reads back, so
            // the value round-trips.
            result.Add("AutoOpenDevToolsWindow", AutoOpenDevToolsWindow.ToString());
            return result;
        }
        #endregion
    }
}
