using System.Windows.Forms;

namespace DalreRel.Win.MenuApp.Preview
{
    /// <summary>
    /// Legacy (Internet Explorer) browser of the preview window.
    /// </summary>
    public class WebBrowserControl : WebBrowser
    {
    }
}
