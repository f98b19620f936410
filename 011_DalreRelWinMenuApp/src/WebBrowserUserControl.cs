/*
 * Hosts the ActiveX web browser control so it fills a user control, and subclasses its windows so
 * that focus reaches the document window inside. The outer subclasser watches the browser window.
 * When a qualifying message carries a child handle, it attaches a second subclasser to that child,
 * which forwards focus requests to its own first child window. Dispose releases this chain from
 * inner to outer before disposing the designer components.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using System.Windows.Forms;

using AxSHDocVw;
using SHDocVw;

using static syneNor.Win32.Interop.User32;

namespace DalreRel.Win.MenuApp
{
	public class WebBrowserUserControl : UserControl
	{
		private System.ComponentModel.Container components;
		private AxWebBrowser webBrowser;
		private WebBrowserSubClasser _webBrowserSubClasser;

		public WebBrowserUserControl()
		{
			InitializeComponent();
			// The subclasser reads Handle, which creates the browser window if it does not exist
			// yet, so this call must come after InitializeComponent.
			_webBrowserSubClasser = new WebBrowserSubClasser(webBrowser);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_webBrowserSubClasser != null)
				{
					_webBrowserSubClasser.Dispose();
					_webBrowserSubClasser = null;
				}

				if (components != null)
				{
					components.Dispose();
					components = null;
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WebBrowserUserControl));
			this.webBrowser = new AxWebBrowser();
			((ISupportInitialize)(this.webBrowser)).BeginInit();
			this.SuspendLayout();
			// 
			// webBrowser
			// 
			this.webBrowser.Dock = DockStyle.Fill;
			this.webBrowser.Enabled = true;
			this.webBrowser.Location = new Point(0, 0);
			this.webBrowser.OcxState = ((AxHost.State)(resources.GetObject("webBrowser.OcxState")));
			this.webBrowser.Size = new Size(800, 600);
			this.webBrowser.TabIndex = 0;
			// 
			// WebBrowserUserControl
			// 
			this.Controls.Add(this.webBrowser);
			this.Name = "WebBrowserUserControl";
			this.Size = new Size(800, 600);
			((ISupportInitialize)(this.webBrowser)).EndInit();
			this.ResumeLayout(false);
		}

		internal int OpticalZoom
		{
			get;
			set;
		}

		internal AxWebBrowser WebBrowser
		{
			get { return webBrowser; }
		}

		internal class WebBrowserSubClasser : NativeWindow, IDisposable
		{
			private AxWebBrowser _webBrowser;
			private ShellDocObjectViewSubClasser _shellDocObjectView;

			public WebBrowserSubClasser(AxWebBrowser webBrowser)
			{
				_webBrowser = webBrowser;
				this.AssignHandle(_webBrowser.Handle);
			}

			public void Dispose()
			{
				if (_shellDocObjectView != null)
				{
					_shellDocObjectView.Dispose();
					_shellDocObjectView = null;
				}

				if (_webBrowser != null)
				{
					this.ReleaseHandle();
					_webBrowser = null;
				}
			}

			protected override void WndProc(ref Message m)
			{
				if (m.Msg == 528)
				{
					// LParam is treated as the new child window handle only when the low word of
					// WParam is 1.
					if ((((int)m.WParam) & 0xFFFF) == 1)
					{
						IntPtr lparam = m.LParam;
						_shellDocObjectView = new ShellDocObjectViewSubClasser(lparam);
					}
				}
				base.WndProc(ref m);
			}
		}

		internal class ShellDocObjectViewSubClasser : NativeWindow, IDisposable
		{
			private IntPtr _handle;

			public ShellDocObjectViewSubClasser(IntPtr handle)
			{
				_handle = handle;
				this.AssignHandle(_handle);
			}

			public void Dispose()
			{
				if (_handle != IntPtr.Zero)
				{
					this.ReleaseHandle();
					_handle = IntPtr.Zero;
				}
			}

			protected override void WndProc(ref Message m)
			{
				// On this message, focus goes to the first child window and the message is not
				// passed on, so this window never handles it itself.
				if (m.Msg == 7)
				{
					IntPtr childHandle = UnsafeNativeMethods.GetWindow(_handle, UnsafeNativeMethods.GW_FLAGS.GW_CHILD);
					if (childHandle != IntPtr.Zero)
					{
						UnsafeNativeMethods.SetFocus(childHandle);
					}
					return;
				}
				base.WndProc(ref m);
			}
		}
	}
}
