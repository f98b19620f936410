using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace draderex.Menu.Core.Interfaces
{
    [PlugInSingleInstance]
    public interface IToolWindowManager : IPlugIn
    {
        /// <summary>
        /// Restores the specified XML IPlugIn configuration document. The root element is expected to be named 'DRADEREXToolWindows'.
        /// </summary>
        /// <param name="xmlConfig">The XML IPlugIn configuration document.</param>
        void Restore(XmlDocument xmlConfig);

        /// <summary>
        /// Restores the specified XML IPlugIn configuration element. The element is expected to be named 'DRADEREXToolWindows'.
        /// </summary>
        /// <param name="xmlConfig">The XML IPlugIn configuration element.</param>
        void Restore(XmlElement xmlConfig);

        /// <summary>
        /// Stores the configuration in a XML document.
        /// </summary>
        /// <returns>the XML document containing the configuration data.</returns>
        XmlDocument Store();

        /// <summary>
        /// Stores the configuration in a XML document.
        /// </summary>
        /// <returns>the XML document containing the configuration data.</returns>
        XmlElement Store(XmlDocument xmlParent);

        /// <summary>
        /// Setting this activates the given tool window.
        /// </summary>
        IToolWindow ActiveToolWindow { get; set; }

        /// <summary>
        /// Images come from ImageList, by index or by key.
        /// </summary>
        Image GetImage(int index);

        Image GetImage(string key);

        ImageList ImageList { get; }

        bool FullScreen { get; set; }

        /// <summary>
        /// Bounds and visibility are looked up by tool window name.
        /// </summary>
        Rectangle GetToolWindowBounds(string name);
        bool GetToolWindowVisible(string name);

        /// <summary>
        /// True while the stored layout is being restored at startup.
        /// </summary>
        bool StartupMode { get; set; }

        /// <summary>
        /// Adds a tool window that was created outside the catalog.
        /// </summary>
        void RegisterToolWindow(IToolWindow toolWindow);
    }
}
