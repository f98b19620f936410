// Stand-in for the Internet Explorer ActiveX control wrapper AxSHDocVw.AxWebBrowser, which this machine lacks.
// A plain stand-in holding only the members the project calls: it keeps the address and the history, raises the
// control's navigation events (BeforeNavigate2, NavigateComplete2, NavigateError, TitleChange, DocumentComplete,
// CommandStateChange) and shows the page's title and text unrendered. file: pages are read from disk, http(s):
// pages are fetched; other addresses (service links, about:) show the address only.
namespace AxSHDocVw
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;
	using SHDocVw;

	public class AxWebBrowser : Control, ISupportInitialize
	{
		private readonly List<string> _history = new List<string>();
		private int _index = -1;
		private int _zoom = 2;
		private HtmlDocument _document;
		private readonly TextBox _text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill };

		public AxWebBrowser()
		{
			Controls.Add(_text);
		}

		public AxHost.State OcxState { get; set; }
		public bool RegisterAsBrowser { get; set; }
		/// <summary>
		/// Busy is always false here because each load finishes before Navigate returns; the real
		/// control reports true while a download is in progress.
		/// </summary>
		public bool Busy { get { return false; } }
		public object Document { get { return _document; } }
		public string LocationURL { get { return _index < 0 ? string.Empty : _history[_index]; } }
		public string LocationName { get { return _document == null ? string.Empty : _document.title; } }

		public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;
		public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
		public event DWebBrowserEvents2_NavigateErrorEventHandler NavigateError;
		public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
		public event DWebBrowserEvents2_TitleChangeEventHandler TitleChange;
		public event DWebBrowserEvents2_CommandStateChangeEventHandler CommandStateChange;

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		/// <summary>
		/// Navigation is synchronous in this stub, so every event below is raised before Navigate
		/// returns; the real control loads asynchronously and raises these events later.
		/// </summary>
		public void Navigate(string uRL)
		{
			_Navigate(uRL, -1);
		}

		public void GoBack()
		{
			if (_index > 0)
				_Navigate(_history[_index - 1], _index - 1);
		}

		public void GoForward()
		{
			if (_index < _history.Count - 1)
				_Navigate(_history[_index + 1], _index + 1);
		}

		/// <summary>Pages load synchronously, so no download is ever pending.</summary>
		public void Stop() { }

		public new void Refresh()
		{
			if (_index < 0)
				return;
			_Load(_history[_index]);
			if (DocumentComplete != null)
				DocumentComplete(this, new DWebBrowserEvents2_DocumentCompleteEvent(this, LocationURL));
		}

		/// <summary>OLECMDID_ZOOM sets (pvaIn 0..4) or reads the text size; refresh and stop as the methods.</summary>
		public void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut)
		{
			if (cmdID == OLECMDID.OLECMDID_ZOOM)
			{
				if (pvaIn is int)
				{
					_zoom = Math.Max(0, Math.Min(4, (int)pvaIn));
					// Zoom levels 0 to 4 become a font size of 6 + 2 × level points, so the
					// default level 2 gives 10 points; the real control scales the text of the
					// rendered page instead.
					_text.Font = new Font(Control.DefaultFont.FontFamily, 6f + 2f * _zoom);
				}
				pvaOut = _zoom;
			}
			else if (cmdID == OLECMDID.OLECMDID_REFRESH)
				Refresh();
			else if (cmdID == OLECMDID.OLECMDID_STOP)
				Stop();
		}

		private void _Navigate(string url, int historyIndex)
		{
			var before = new DWebBrowserEvents2_BeforeNavigate2Event(this, url, 0, string.Empty, null, string.Empty, false);
			if (BeforeNavigate2 != null)
				BeforeNavigate2(this, before);
			if (before.cancel)
				return;
			if (historyIndex < 0)
			{
				_history.RemoveRange(_index + 1, _history.Count - _index - 1);
				_history.Add(url);
				_index = _history.Count - 1;
			}
			else
				_index = historyIndex;
			string error = _Load(url);
			if (NavigateComplete2 != null)
				NavigateComplete2(this, new DWebBrowserEvents2_NavigateComplete2Event(this, url));
			if (error != null && NavigateError != null)
				NavigateError(this, new DWebBrowserEvents2_NavigateErrorEvent(this, url, string.Empty, 404, false));
			if (CommandStateChange != null)
			{
				CommandStateChange(this, new DWebBrowserEvents2_CommandStateChangeEvent((int)CommandStateChangeConstants.CSC_NAVIGATEBACK, _index > 0));
				CommandStateChange(this, new DWebBrowserEvents2_CommandStateChangeEvent((int)CommandStateChangeConstants.CSC_NAVIGATEFORWARD, _index < _history.Count - 1));
			}
			if (TitleChange != null)
				TitleChange(this, new DWebBrowserEvents2_TitleChangeEvent(_document.title));
			if (DocumentComplete != null)
				DocumentComplete(this, new DWebBrowserEvents2_DocumentCompleteEvent(this, url));
		}

		/// <summary>Reads the page and shows its title and text; returns the error text when it cannot be read.</summary>
		private string _Load(string url)
		{
			string text = url;
			string error = null;
			Uri uri;
			try
			{
				if (Uri.TryCreate(url, UriKind.Absolute, out uri))
				{
					if (uri.IsFile)
						text = File.ReadAllText(uri.LocalPath);
					else if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
						using (var client = new WebClient { Encoding = Encoding.UTF8 })
							text = client.DownloadString(uri);
				}
			}
			catch (Exception ex)
			{
				error = ex.Message;
				text = url + Environment.NewLine + Environment.NewLine + ex.Message;
			}
			Match title = Regex.Match(text, "<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			_document = new HtmlDocument(title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) : url);
			// The page source is shown as plain text under its title, unrendered, and no script
			// runs; the real control renders the HTML.
			_text.Text = _document.title + Environment.NewLine + Environment.NewLine + text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
			return error;
		}

		/// <summary>The page shown: its title, and the host's UI handler whose external object scripts reach.</summary>
		internal sealed class HtmlDocument : mshtml.IHTMLDocument2, mshtml.ICustomDoc, mshtml.IHTMLWindow2
		{
			private object _uiHandler;

			internal HtmlDocument(string title)
			{
				this.title = title;
			}

			public string title { get; set; }

			public object Script { get { return this; } }

			public void SetUIHandler(object pUIHandler)
			{
				_uiHandler = pUIHandler;
			}

			/// <summary>Asks the UI handler set by the host (its IDocHostUIHandler.GetExternal) for window.external.</summary>
			public object external
			{
				get
				{
					if (_uiHandler == null)
						return null;
					var getExternal = _uiHandler.GetType().GetInterfaces().Select(i => i.GetMethod("GetExternal")).First(m => m != null);
					var args = new object[1];
					getExternal.Invoke(_uiHandler, args);
					return args[0];
				}
			}
		}
	}

	public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler(object sender, DWebBrowserEvents2_BeforeNavigate2Event e);
	public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object sender, DWebBrowserEvents2_NavigateComplete2Event e);
	public delegate void DWebBrowserEvents2_NavigateErrorEventHandler(object sender, DWebBrowserEvents2_NavigateErrorEvent e);
	public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object sender, DWebBrowserEvents2_DocumentCompleteEvent e);
	public delegate void DWebBrowserEvents2_TitleChangeEventHandler(object sender, DWebBrowserEvents2_TitleChangeEvent e);
	public delegate void DWebBrowserEvents2_CommandStateChangeEventHandler(object sender, DWebBrowserEvents2_CommandStateChangeEvent e);

	public class DWebBrowserEvents2_BeforeNavigate2Event
	{
		public object pDisp;
		public object uRL;
		public object flags;
		public object targetFrameName;
		public object postData;
		public object headers;
		public bool cancel;

		public DWebBrowserEvents2_BeforeNavigate2Event(object pDisp, object uRL, object flags, object targetFrameName, object postData, object headers, bool cancel)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
			this.flags = flags;
			this.targetFrameName = targetFrameName;
			this.postData = postData;
			this.headers = headers;
			this.cancel = cancel;
		}
	}

	public class DWebBrowserEvents2_NavigateComplete2Event
	{
		public object pDisp;
		public object uRL;

		public DWebBrowserEvents2_NavigateComplete2Event(object pDisp, object uRL)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
		}
	}

	public class DWebBrowserEvents2_NavigateErrorEvent
	{
		public object pDisp;
		public object uRL;
		public object frame;
		public object statusCode;
		public bool cancel;

		public DWebBrowserEvents2_NavigateErrorEvent(object pDisp, object uRL, object frame, object statusCode, bool cancel)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
			this.frame = frame;
			this.statusCode = statusCode;
			this.cancel = cancel;
		}
	}

	public class DWebBrowserEvents2_DocumentCompleteEvent
	{
		public object pDisp;
		public object uRL;

		public DWebBrowserEvents2_DocumentCompleteEvent(object pDisp, object uRL)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
		}
	}

	public class DWebBrowserEvents2_TitleChangeEvent
	{
		public string text;

		public DWebBrowserEvents2_TitleChangeEvent(string text)
		{
			this.text = text;
		}
	}

	public class DWebBrowserEvents2_CommandStateChangeEvent
	{
		public int command;
		public bool enable;

		public DWebBrowserEvents2_CommandStateChangeEvent(int command, bool enable)
		{
			this.command = command;
			this.enable = enable;
		}
	}
}
