/*
 * Records external events in a list while tracing is on, optionally keeping or dropping them by a
 * substring of the event name. It also replays an XML file as an event on the host, and shows a
 * recorded event's parameter XML in a browser window. Start and Stop toggle _traceEnabled, which
 * _AddEntry checks before any filtering. Double-clicking an entry lazily writes a temp file and
 * stores its name on the entry. CheckAccessPermission and Clear later look that name up. A single
 * browser window is reused for these files until it closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using DalreRel.Win.MenuApp.PlugIns.Properties;


namespace DalreRel.Win.MenuApp.ExternalEventTrace
{
    /// <summary>
    /// Pairs a received event with its recording time and, once written out, the temp file holding
    /// its parameter XML; instances are the list box items.
    /// </summary>
    public class ExternalEventDataWrapper
    {
        public DateTime            Time;
        public ExternalEventData   ExternalEventData;
        /// <summary>
        /// Null until the entry is first double-clicked; afterwards it names the temp file matched
        /// by CheckAccessPermission and deleted by Clear.
        /// </summary>
        public string              LocalFileName;

        public ExternalEventDataWrapper(DateTime time, ExternalEventData externalEventData)
        {
            Time              = time;
            ExternalEventData = externalEventData;
        }
        
        /// <summary>
        /// Builds the list text from the long time, the event name and the parameter XML; XML
        /// longer than 200 characters is cut to its first 200 plus "...", e.g. 250 characters
        /// become 200 followed by "...".
        /// </summary>
        public override string ToString()
        {
            string text = Time.ToLongTimeString();

            if (ExternalEventData != null)
            {
                text += " - " + ExternalEventData.Event;

                if (ExternalEventData.RawXmlParams != null)
	            {
		            string actualParams = ExternalEventData.RawXmlParams.OuterXml;
		
		            if (actualParams.Length > 200)
			            actualParams = actualParams.Substring(0, 200) + "...";

                    text += " - " + actualParams;
	            }
            }
            else
                text += " - <null>";

            return text;
        }
    }


    /// <summary>
    /// Receives events through both host callback interfaces and also acts as a browser access
    /// filter for the temp files it writes.
    /// </summary>
    public class ExternalEventTraceToolWindow : ToolWindowBase, IExternalEventProcessor, IExternalMessageProcessor, IBrowserAccessFilter
    {
        // flag to indicate if the event recorder is enabled
        private bool _traceEnabled;
        /// <summary>
        /// Browser window reused by every later double-click; reset to null when that window closes
        /// so the next double-click opens a new one.
        /// </summary>
        private IMdiChildBrowserForm _browser;
    
        /// <summary>
        /// Last file chosen in the Send dialog and its folder, kept as the dialog defaults; while
        /// the folder is null the dialog starts on the Desktop.
        /// </summary>
        private string _sendEventFile;
        private string _sendEventDir;

        /// <summary>
        /// Items go into the combo box in declaration order, so the constructor can select one by
        /// casting the enum to an index (Off = 0).
        /// </summary>
        private enum FilterOptions
        {
            Off,
            Include,
            Exclude,
        }
        
        public ExternalEventTraceToolWindow()
        {
            _traceEnabled = false;
            InitializeComponent();
            comboBoxFilter.Items.Add(FilterOptions.Off);
            comboBoxFilter.Items.Add(FilterOptions.Include);
            comboBoxFilter.Items.Add(FilterOptions.Exclude);
            comboBoxFilter.SelectedIndex = (int) FilterOptions.Off;
            // Calls the handler directly so the filter text box starts out disabled, matching the
            // Off selection.
            this.comboBoxFilter_SelectedIndexChanged(this.comboBoxFilter, new EventArgs());
        }
        
        #region Implementation - IToolWindow
        public override string ToolWindowTitle          { get { return "External Event Trace"; } }
        public override string MenuEntry                { get { return "Show External Event Trace"; } }
        public override int    MenuEntryMergeOrder      { get { return 100; } }
        public override Size   NewWindowSize            { get { return new Size(800, 300); } }
        public override Size   MinWindowSize            { get { return new Size(600, 200); } }
        public override Size   MaxWindowSize            { get { return System.Drawing.Size.Empty; } }

        /// <summary>
        /// Both callbacks funnel into _AddEntry and return true even when the event is not recorded
        /// because tracing is off or the filter drops it.
        /// </summary>
        bool IExternalEventProcessor.ProcessEvent(ExternalEventData eventData)
        {
            _AddEntry(eventData);
            return true;
        }

        bool IExternalMessageProcessor.ProcessExternalEvent(IntPtr pHandle, ExternalEventData message)
        {
            _AddEntry(message);
            return true;
        }

        // this method is called to check if security permissions are granted
        BrowserAccessCredential IBrowserAccessFilter.CheckAccessPermission(Uri uri, string rawUrl)
        {
            // Grants full access only when rawUrl equals, ignoring case, the temp file of an entry
            // still in the list; after Clear those files no longer match, and Defer leaves the
            // decision to other filters.
            foreach (ExternalEventDataWrapper entry in listBoxEvents.Items)
            {
                if (entry != null && !string.IsNullOrEmpty(entry.LocalFileName)
                    && string.Equals(entry.LocalFileName, rawUrl, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // grant full access to these files
                        return BrowserAccessCredential.FullAccess;
                    }
            }

            // this is not one of the recorded files, so lets do some additional checks
            return BrowserAccessCredential.Defer;
        }

        int IBrowserAccessFilter.Order
        {
            get { return 100;  }
        }

        #endregion Implementation - IToolWindow



        #region Implementation
        /// <summary>
        /// Include keeps only events whose name contains the trimmed filter text, Exclude drops
        /// them, and Off keeps all; Contains is case-sensitive, so Include "Login" keeps
        /// "UserLogin" but drops "userlogin", and empty filter text keeps everything under Include
        /// and drops everything under Exclude.
        /// </summary>
        private void _AddEntry(ExternalEventData entry)
        {
            if (!_traceEnabled)
                return;

            // filter entries
            if (((FilterOptions) comboBoxFilter.SelectedItem == FilterOptions.Exclude && entry.Event.Contains(textBoxFilter.Text.Trim()))    // exclude other events
                || ((FilterOptions)comboBoxFilter.SelectedItem == FilterOptions.Include && !entry.Event.Contains(textBoxFilter.Text.Trim())))     // include only the selected
                return;
            
            // Stamped with the local time at which the entry is recorded.
            listBoxEvents.Items.Add(new ExternalEventDataWrapper(DateTime.Now, entry));
        }
        
        /// <summary>
        /// Start and Stop only flip _traceEnabled and swap which button is enabled; entries already
        /// in the list are kept.
        /// </summary>
        private void bttnStart_Click(object sender, EventArgs e)
        {
            _traceEnabled            = true;
            bttnStart.Enabled        = false;
            bttnStop.Enabled         = true;
        }

        private void bttnStop_Click(object sender, EventArgs e)
        {
            _traceEnabled            = false;
            bttnStart.Enabled        = true;
            bttnStop.Enabled         = false;
        }

        /// <summary>
        /// Passes each entry's LocalFileName to the temp file manager before emptying the list,
        /// which also ends full access for those files in CheckAccessPermission.
        /// </summary>
        private void bttnClear_Click(object sender, EventArgs e)
        {
            // remove all temporary files
            foreach (ExternalEventDataWrapper item in listBoxEvents.Items)
            {
                PlugIn.TempFileManager.Delete(item.LocalFileName);
            }
            listBoxEvents.Items.Clear();
        }

        /// <summary>
        /// Loads the chosen XML file and calls ProcessExternalEvent on the MDI parent, passing the
        /// root element's "name" attribute as the event name and the whole document text as the
        /// second argument.
        /// </summary>
        private void bttnSend_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();

            fileDialog.CheckFileExists              = true;
            fileDialog.CheckPathExists              = true;
            fileDialog.DefaultExt                   = "xml";
            fileDialog.DereferenceLinks             = true;
            fileDialog.FileName                     = _sendEventFile;
            fileDialog.InitialDirectory             = _sendEventDir ?? Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            fileDialog.Multiselect                  = false;
            fileDialog.RestoreDirectory             = true;
            fileDialog.Title                        = "Send event to draderex.Menu -> IAMSSessionCallback.ProcessExternalEvent()";

            if (fileDialog.ShowDialog(PlugIn.MdiParentForm) == DialogResult.OK)
            {
                _sendEventFile = fileDialog.FileName;
                _sendEventDir = Path.GetDirectoryName(_sendEventFile);

                try
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // With no resolver, Load does not fetch external DTDs or entities referenced
                    // by the file.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.Load(_sendEventFile);
                    
                    // The interface is looked up by name on the parent's run-time type, so this
                    // call needs no compile-time reference to IAMSSessionCallback.
                    PlugIn.MdiParentForm.GetType().GetInterface("IAMSSessionCallback").InvokeMember("ProcessExternalEvent"
                                                                                                  , BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance
                                                                                                  , null
                                                                                                  , PlugIn.MdiParentForm
                                                                                                  , new object[] { xmlDocument.DocumentElement.Attributes["name"].Value, xmlDocument.OuterXml });
                }
                catch (Exception ex)
                {
                    // Any failure, such as unparsable XML, a root without a "name" attribute or a
                    // parent lacking the interface, is logged and shown in a message box, and the
                    // window stays usable.
                    PlugIn.DiagnosticsManager.LogError(ex);
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Only an entry that holds event data is shown; its temp file is written on the first
        /// double-click and reused on later ones.
        /// </summary>
        private void listBoxEvents_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ExternalEventDataWrapper entry = listBoxEvents.SelectedItem as ExternalEventDataWrapper;
            if (entry != null && entry.ExternalEventData != null)
            {
                if (string.IsNullOrEmpty(entry.LocalFileName))
                {
                    // An entry without parameter XML still gets a file, but the file is empty.
                    entry.LocalFileName = PlugIn.TempFileManager.Create("xml");
                    StreamWriter writer = new StreamWriter(entry.LocalFileName);
                    if (entry.ExternalEventData.RawXmlParams != null)
                        writer.Write(entry.ExternalEventData.RawXmlParams.OuterXml);
                    writer.Close();
                }

                if (_browser != null)
                    _browser.Navigate(entry.LocalFileName);
                else
                {

                    // The first navigation goes through the MDI parent; only a result that is an
                    // IMdiChildBrowserForm is kept and watched for closing.
                    _browser = PlugIn.MdiParentForm.BrowserNavigate(entry.LocalFileName, BrowserNavigateFlag.Replace) as IMdiChildBrowserForm;

                    if (_browser != null)
                    {
                        _RegisterEvents(_browser);
                    }
                }
            }
        }
        /// <summary>
        /// Compares the sender so that only the tracked browser's closing unsubscribes and clears
        /// it.
        /// </summary>
        private void _browser_FormClosed(object sender, FormClosedEventArgs e)
        {
            if ( sender == _browser && _browser != null)
            {
                _UnregisterEvents(_browser);
                _browser = null;
            }
        }
        #endregion Implementation


        #region Implementation - Event Subscription
        /// <summary>
        /// Paired with _UnregisterEvents, which removes the same handler; event subscriptions keep
        /// this window referenced from the browser.
        /// </summary>
        private void _RegisterEvents(IMdiChildBrowserForm browser)
        {
            if (browser != null)
            {
                browser.FormClosed += new FormClosedEventHandler(_browser_FormClosed);
            }
        }

        private void _UnregisterEvents(IMdiChildBrowserForm browser)
        {
            if (browser != null)
            {
                browser.FormClosed -= new FormClosedEventHandler(_browser_FormClosed);
            }
        }
        #endregion Implementation - Event Subscription

        /// <summary>
        /// The filter text only matters for Include and Exclude, so the box is disabled while Off
        /// is selected.
        /// </summary>
        private void comboBoxFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((FilterOptions)comboBoxFilter.SelectedItem == FilterOptions.Off)
                this.textBoxFilter.Enabled = false;
            else
                this.textBoxFilter.Enabled = true;
        }
        
        #region Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button bttnStart;
        private System.Windows.Forms.Button bttnStop;
        private System.Windows.Forms.Button bttnClear;
        private System.Windows.Forms.ListBox listBoxEvents;
        private System.Windows.Forms.Label labelFilter;
        private System.Windows.Forms.TextBox textBoxFilter;
        private System.Windows.Forms.ComboBox comboBoxFilter;
        private System.Windows.Forms.Button bttnSend;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.bttnStart = new System.Windows.Forms.Button();
            this.bttnStop = new System.Windows.Forms.Button();
            this.bttnClear = new System.Windows.Forms.Button();
            this.listBoxEvents = new System.Windows.Forms.ListBox();
            this.labelFilter = new System.Windows.Forms.Label();
            this.textBoxFilter = new System.Windows.Forms.TextBox();
            this.comboBoxFilter = new System.Windows.Forms.ComboBox();
            this.bttnSend = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // bttnStart
            // 
            this.bttnStart.Image = global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.FormRun;
            this.bttnStart.Location = new System.Drawing.Point(3, 3);
            this.bttnStart.Name = "bttnStart";
            this.bttnStart.Size = new System.Drawing.Size(75, 23);
            this.bttnStart.TabIndex = 0;
            this.bttnStart.Text = "&Start";
            this.bttnStart.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.bttnStart.UseVisualStyleBackColor = true;
            this.bttnStart.Click += new System.EventHandler(this.bttnStart_Click);
            // 
            // bttnStop
            // 
            this.bttnStop.Enabled = false;
            this.bttnStop.Image = global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.Stop;
            this.bttnStop.Location = new System.Drawing.Point(84, 3);
            this.bttnStop.Name = "bttnStop";
            this.bttnStop.Size = new System.Drawing.Size(75, 23);
            this.bttnStop.TabIndex = 1;
            this.bttnStop.Text = "&Stop";
            this.bttnStop.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.bttnStop.UseVisualStyleBackColor = true;
            this.bttnStop.Click += new System.EventHandler(this.bttnStop_Click);
            // 
            // bttnClear
            // 
            this.bttnClear.Image = global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.Delete;
            this.bttnClear.Location = new System.Drawing.Point(165, 3);
            this.bttnClear.Name = "bttnClear";
            this.bttnClear.Size = new System.Drawing.Size(75, 23);
            this.bttnClear.TabIndex = 2;
            this.bttnClear.Text = "&Clear";
            this.bttnClear.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.bttnClear.UseVisualStyleBackColor = true;
            this.bttnClear.Click += new System.EventHandler(this.bttnClear_Click);
            // 
            // listBoxEvents
            // 
            this.listBoxEvents.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxEvents.FormattingEnabled = true;
            this.listBoxEvents.Location = new System.Drawing.Point(3, 38);
            this.listBoxEvents.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.listBoxEvents.Name = "listBoxEvents";
            this.listBoxEvents.Size = new System.Drawing.Size(845, 355);
            this.listBoxEvents.TabIndex = 6;
            this.listBoxEvents.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listBoxEvents_MouseDoubleClick);
            // 
            // labelFilter
            // 
            this.labelFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelFilter.AutoSize = true;
            this.labelFilter.Location = new System.Drawing.Point(493, 9);
            this.labelFilter.Name = "labelFilter";
            this.labelFilter.Size = new System.Drawing.Size(32, 13);
            this.labelFilter.TabIndex = 3;
            this.labelFilter.Text = "Filter:";
            // 
            // textBoxFilter
            // 
            this.textBoxFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxFilter.Location = new System.Drawing.Point(531, 6);
            this.textBoxFilter.Name = "textBoxFilter";
            this.textBoxFilter.Size = new System.Drawing.Size(190, 20);
            this.textBoxFilter.TabIndex = 4;
            // 
            // comboBoxFilter
            // 
            this.comboBoxFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFilter.FormattingEnabled = true;
            this.comboBoxFilter.Location = new System.Drawing.Point(727, 6);
            this.comboBoxFilter.Name = "comboBoxFilter";
            this.comboBoxFilter.Size = new System.Drawing.Size(121, 21);
            this.comboBoxFilter.TabIndex = 5;
            this.comboBoxFilter.SelectedIndexChanged += new System.EventHandler(this.comboBoxFilter_SelectedIndexChanged);
            // 
            // bttnSend
            // 
            this.bttnSend.Location = new System.Drawing.Point(277, 3);
            this.bttnSend.Name = "bttnSend";
            this.bttnSend.Size = new System.Drawing.Size(75, 23);
            this.bttnSend.TabIndex = 3;
            this.bttnSend.Text = "&Send...";
            this.bttnSend.UseVisualStyleBackColor = true;
            this.bttnSend.Click += new System.EventHandler(this.bttnSend_Click);
            // 
            // ExternalEventTraceToolWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.bttnSend);
            this.Controls.Add(this.comboBoxFilter);
            this.Controls.Add(this.textBoxFilter);
            this.Controls.Add(this.labelFilter);
            this.Controls.Add(this.listBoxEvents);
            this.Controls.Add(this.bttnClear);
            this.Controls.Add(this.bttnStop);
            this.Controls.Add(this.bttnStart);
            this.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.Name = "ExternalEventTraceToolWindow";
            this.Size = new System.Drawing.Size(851, 393);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Designer generated code
    }
}
