using System;
using System.Windows.Forms;
using DRADEREX.Win32;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp
{
    /// <summary>
    /// The shell's browser window (MDI child). Smallest form that lets the shell start: it keeps the
    /// address it is sent to; the service window and page display follow with the browser window issue.
    /// </summary>
    public class BrowserForm : MdiChildBrowserFormBase, IMdiChildBrowserForm
    {
        private IAMSSession _draderexSession;

        public BrowserForm(IAMSSession draderexSession, IntPtr parentWindow, bool floating) : base(parentWindow, floating)
        {
            _draderexSession = draderexSession;
        }

        public static IMdiChildForm Restore(MdiChildPersistInfo persistInfo)
        {
            return MdiChildBrowserFormBase.Restore(persistInfo, null);
        }

        protected override string StringResourceName
        {
            get { return "Resources.MenuStrings"; }
        }

        protected override string XmlMenuResourceName
        {
            get { return "Menu_BrowserForm.xml"; }
        }

        public override void Navigate(string url)
        {
            this.Address = url;
            this.Text = url;
        }

        public void Navigate(string url, bool newWindow)
        {
            Navigate(url);
        }

        public bool CanNavigateBack { get { return false; } }

        public bool CanNavigateForward { get { return false; } }

        public void RefreshBrowser() { }

        public TextSize TextSize { get; set; }

        public bool TextSizeAvailable { get { return false; } }

        public TDocument GetCurrentDocument<TDocument>() where TDocument : class
        {
            return null;
        }

        public IAMSDocument CurrentDRADEREXDocument { get { return null; } }

        public void GoBack() { }

        public void GoForward() { }

        public void Stop() { }

        public void IncreaseTextSize() { }

        public string[] GetTitlePath()
        {
            return new[] { this.Text };
        }

        public void RegisterDropTarget(IntPtr hwnd, bool register) { }

        public void RegisterAsBrowser() { }
    }
}
