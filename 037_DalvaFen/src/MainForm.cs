/*
 * Runs or loads a detection and shows it as a tree whose nodes carry either list rows or a text,
 * and selecting a node fills the right-hand pane with them. _detectionInfo is the shared state:
 * Detect or LoadDetection sets it, and the save, mail, advanced-detection and export handlers read
 * it. At startup the form's Load event either loads the file named by DalvaFenMain.DetectionToLoad
 * or runs a fresh detection. The static Save and LoadFromFile write and read plain or compressed
 * XML through a temporary file, and they need no window. ProgressForm is a progress dialog that
 * refuses to close until its bar reaches its maximum, and TreeNodeEx adds that row or text payload
 * to tree nodes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Principal;
using System.Xml.Serialization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using DalvaFen.Detectors;
using DalvaFen.Properties;


using DalreRel.Tools.Network;


namespace DalvaFen
{
    /// <summary>
    /// Main window: the detection as a tree (left) and the selected node's rows or text (right),
    /// with the menus to open, save and mail a detection and to start further detections.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Chooses the on-disk format: amsver is the plain serialized XML, and amsverCompressed is
        /// that same XML compressed.
        /// </summary>
        public enum amsverFileType
        {
            amsver,
            amsverCompressed
        }

        /// <summary>
        /// Null until the Load event has run; the save, mail, advanced-detection and export
        /// handlers dereference it without checking.
        /// </summary>
        private DetectionInfo _detectionInfo;
        /// <summary>
        /// Set only by Detect and cleared by LoadDetection, so this machine's registry settings
        /// never appear under a detection read from a file; ShowDetection adds their node only when
        /// this is set.
        /// </summary>
        private RegistrySettings _registrySettings;

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sendAsEMailToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem detectionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem detectInstalledComponentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem detectAdvancedSystemInformationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportRegistrySettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeEventlogTimespanLimitToolStripMenuItem;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.TreeView treeView;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.TextBox textBoxContents;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showFullTextContentsToolStripMenuItem;
        private System.Windows.Forms.ImageList imageList;

        public MainForm()
        {
            InitializeComponent();
            this.Text = string.Format(Strings.draderex_VersionDetector___0_____Copyright__c__2005_2010_draderex_Solution_AG, Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }

        /// <summary>
        /// Writes the detection as XML, or gzip-compressed XML for amsverCompressed.
        /// </summary>
        public static void Save(DetectionInfo detectionInfo, string fileName, amsverFileType fileType)
        {
            if (fileType == amsverFileType.amsverCompressed)
            {
                // The compressed form is made in two steps: the recursive call writes plain XML to
                // a temp file, and that file is then compressed into fileName; the finally removes
                // the temp file even if either step throws.
                string tempFile = Path.GetTempFileName();
                try
                {
                    Save(detectionInfo, tempFile, amsverFileType.amsver);
                    FileHandling.CompressFile(tempFile, fileName);
                }
                finally
                {
                    File.Delete(tempFile);
                }
                return;
            }
            // Creates fileName or overwrites an existing file.
            using (StreamWriter writer = new StreamWriter(fileName))
            {
                CreateSerializer().Serialize(writer, detectionInfo);
            }
        }

        /// <summary>
        /// Reads a plain or gzip-compressed (.amsver) detection; gzip files start with 1F 8B.
        /// </summary>
        public static DetectionInfo LoadFromFile(string fileName)
        {
            string xmlFile = fileName;
            // Only these two bytes decide the format; a file shorter than two bytes leaves the
            // array zero-filled and is read as plain XML.
            byte[] magic = new byte[2];
            using (FileStream stream = File.OpenRead(fileName))
            {
                stream.Read(magic, 0, 2);
            }
            if (magic[0] == 0x1f && magic[1] == 0x8b)
            {
                // A compressed file is first expanded into a temp file, so deserialization always
                // reads plain XML.
                xmlFile = Path.GetTempFileName();
                FileHandling.UncompressFile(fileName, xmlFile);
            }
            try
            {
                using (StreamReader reader = new StreamReader(xmlFile))
                {
                    DetectionInfo detectionInfo = (DetectionInfo)CreateSerializer().Deserialize(reader);
                    // Records the name the user chose, not the temp file that was actually read.
                    detectionInfo.loadedFromFilename = fileName;
                    return detectionInfo;
                }
            }
            finally
            {
                // Deletes only the temp file made for decompression; the user's file is left in
                // place.
                if (xmlFile != fileName)
                    File.Delete(xmlFile);
            }
        }

        /// <summary>
        /// detectorsToRun holds the detectors by their base class, so every public detector type is
        /// made known to the serializer.
        /// </summary>
        private static XmlSerializer CreateSerializer()
        {
            // The extra types are every public, non-abstract subclass of DetectInformationBase in
            // that assembly, so a new detector class of that kind is picked up without changes
            // here.
            return new XmlSerializer(typeof(DetectionInfo), typeof(DetectInformationBase).Assembly.GetTypes().Where(t => t.IsPublic && !t.IsAbstract && t.IsSubclassOf(typeof(DetectInformationBase))).ToArray());
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // DetectionToLoad is set only by the command-line "load" verb; without it a fresh
            // detection runs at startup.
            if (!string.IsNullOrEmpty(DalvaFenMain.DetectionToLoad))
            {
                LoadDetection(DalvaFenMain.DetectionToLoad);
            }
            else
            {
                Detect();
            }
        }

        private void Detect()
        {
            // The finally restores the normal cursor even when a detector throws.
            this.Cursor = Cursors.WaitCursor;
            try
            {
                _detectionInfo = new DetectionInfo();
                _detectionInfo.DetectComponents();
                // The registry settings are those of this machine, so they are shown for a new
                // detection only.
                _registrySettings = new RegistrySettings();
                _registrySettings.Detect();
                ShowDetection();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void LoadDetection(string fileName)
        {
            try
            {
                // Both fields change only after LoadFromFile returns, so a failed load keeps the
                // previous detection and its tree.
                _detectionInfo = LoadFromFile(fileName);
                _registrySettings = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            ShowDetection();
            // Check gets this form as an argument and runs only for loaded files, after the tree
            // is already shown.
            _detectionInfo.Check(this);
        }

        private void ShowDetection()
        {
            treeView.BeginUpdate();
            // The rows are cleared too, so rows from the old selection do not stay visible with
            // the new tree; the text box keeps its old text until a node is selected.
            treeView.Nodes.Clear();
            listView.Items.Clear();
            treeView.Nodes.AddRange(_detectionInfo.ToTreeNodes());
            if (_registrySettings != null)
                treeView.Nodes.Add(_registrySettings.ToTreeNode());
            treeView.EndUpdate();
            // Selecting the first node raises AfterSelect, which fills the right-hand pane.
            if (treeView.Nodes.Count > 0)
            {
                treeView.Nodes[0].Expand();
                treeView.SelectedNode = treeView.Nodes[0];
            }
        }

        private void ShowText(string text)
        {
            // Line ends are made uniform: CRLF first becomes LF, then every LF becomes CRLF, so
            // "a\nb\r\nc" becomes "a\r\nb\r\nc" and the text box breaks every line; null shows as
            // empty.
            textBoxContents.Text = (text ?? string.Empty).Replace("\r\n", "\n").Replace("\n", "\r\n");
            textBoxContents.Visible = true;
            listView.Visible = false;
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // A plain TreeNode has no payload, so the right-hand pane is left as it was.
            TreeNodeEx node = e.Node as TreeNodeEx;
            if (node == null)
                return;
            // Rows take precedence over Data; a node without rows shows its Data, and a null Data
            // shows an empty text box.
            if (node.ListViewItems != null)
            {
                listView.BeginUpdate();
                listView.Items.Clear();
                foreach (ListViewItem item in node.ListViewItems)
                {
                    // Null entries in the row array are skipped rather than added.
                    if (item != null)
                        listView.Items.Add(item);
                }
                listView.EndUpdate();
                listView.Visible = true;
                textBoxContents.Visible = false;
            }
            else
            {
                ShowText(node.Data);
            }
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlgOpen = new OpenFileDialog { Filter = Strings.draderex_VersionDetector_files____amsver____amsver_All_files__________, CheckFileExists = true })
            {
                if (dlgOpen.ShowDialog(this) == DialogResult.OK)
                {
                    LoadDetection(dlgOpen.FileName);
                }
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The name suggested in the dialog comes from the detection itself, and this menu
            // always writes the plain format, although LoadFromFile reads both formats.
            using (SaveFileDialog dlgSave = new SaveFileDialog { Filter = Strings.draderex_VersionDetector_files____amsver____amsver_All_files__________, DefaultExt = "amsver", FileName = _detectionInfo.GetFilename() })
            {
                if (dlgSave.ShowDialog(this) == DialogResult.OK)
                {
                    Save(_detectionInfo, dlgSave.FileName, amsverFileType.amsver);
                }
            }
        }

        /// <summary>
        /// Hands the compressed detection to the mail program (Simple MAPI), which shows the mail
        /// before it is sent.
        /// </summary>
        private void sendAsEMailToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The attachment is named from the detection, so a repeated mail of the same
                // detection overwrites the same temp file.
                string fileName = Path.Combine(Path.GetTempPath(), _detectionInfo.GetFilename());
                Save(_detectionInfo, fileName, amsverFileType.amsverCompressed);
                IEmail email = new Email();
                if (!email.SendMAPI(string.Format(Strings._draderex_VersionDetector__Detection_data_for__0_____1_, _detectionInfo.Machine, _detectionInfo.Date), Strings.See_attachment_, "support@draderex-erp.com", "", "", fileName, true))
                {
                    // A false result is turned into an exception, so the catch shows the same
                    // manual-send message as for a failure while saving.
                    throw new Exception();
                }
            }
            catch
            {
                MessageBox.Show(this, Strings.Sending_detection_data_as_email_failed__r_nPlease_save_system_detection_to_a_file_an_send_it_manually_to_support_draderex_erp_com_, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void detectInstalledComponentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Detect();
        }

        private void detectAdvancedSystemInformationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only OK continues; Cancel or closing the box leaves the detection unchanged.
            if (MessageBox.Show(this, Strings.Please_start_advanced_detection_only_if_asked_to_do_so, Strings.Detect_Advanced_System_Information, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.OK)
                return;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                MSInfo32 msInfo32 = new MSInfo32();
                msInfo32.Detect();
                // The msinfo text is encoded with the system's default code page and stored as
                // Base64, and HashCode is then set again from GetHashCode after the detection has
                // changed.
                _detectionInfo.MSInfo32 = Convert.ToBase64String(Encoding.Default.GetBytes(msInfo32.msinfoResult));
                _detectionInfo.HashCode = _detectionInfo.GetHashCode();
                ShowDetection();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void exportRegistrySettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the backend network path from the current detection, or an empty string when it
            // has none.
            new RegistrySettings().updateRegistry(_detectionInfo.DRADEREXBackend.BackendNetPath ?? string.Empty);
        }

        private void removeEventlogTimespanLimitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The flag is static, so it applies to every later detection in this process; the item
            // stays checked and disabled because nothing turns it off, and a new detection runs at
            // once with the flag set.
            Eventlog.NoTimespanLimit = true;
            removeEventlogTimespanLimitToolStripMenuItem.Checked = true;
            removeEventlogTimespanLimitToolStripMenuItem.Enabled = false;
            Detect();
        }

        /// <summary>
        /// The full text of a row is its Tag where one is set, else its value.
        /// </summary>
        private string SelectedText(bool fullText)
        {
            // Each selected row adds one line: without fullText "name<TAB>value", e.g. "OS\tWin";
            // with fullText only the value, or the Tag if it is a non-empty string.
            StringBuilder text = new StringBuilder();
            foreach (ListViewItem item in listView.SelectedItems)
            {
                string value = item.SubItems.Count > 1 ? item.SubItems[1].Text : string.Empty;
                if (fullText && item.Tag is string && (string)item.Tag != string.Empty)
                    value = (string)item.Tag;
                text.AppendLine(fullText ? value : item.Text + "\t" + value);
            }
            return text.ToString();
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // From the list the selected rows are copied; from the text box the selection is
            // copied, or the whole text if nothing is selected.
            string text = listView.Visible ? SelectedText(false) : (textBoxContents.SelectionLength > 0 ? textBoxContents.SelectedText : textBoxContents.Text);
            // Clipboard.SetText throws on null or empty text, so an empty result copies nothing.
            if (!string.IsNullOrEmpty(text))
                Clipboard.SetText(text);
        }

        private void showFullTextContentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The text box replaces the list until another node with rows is selected.
            if (listView.Visible && listView.SelectedItems.Count > 0)
                ShowText(SelectedText(true));
        }

        private void listView_DoubleClick(object sender, EventArgs e)
        {
            showFullTextContentsToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// One plain coloured square per DisplayState: Ok, NotAvailable, Warning and the three
        /// event log entry types.
        /// </summary>
        private static Image StateImage(Color color)
        {
            // The 16x16 size matches imageList.ImageSize; a circle with a 10-pixel diameter sits 3
            // pixels in from each edge on a transparent background.
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Brush brush = new SolidBrush(color))
            {
                g.FillEllipse(brush, 3, 3, 10, 10);
            }
            return bitmap;
        }

        #region "Vom Windows Form-Designer generierter Code"

        /// <summary>
        /// The image indexes follow the colour array, from 0 forest green to 5 red, so reordering
        /// it changes the icon of every node that uses an index.
        /// </summary>
        private void InitializeComponent()
        {
            menuStrip = new System.Windows.Forms.MenuStrip();
            fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem(Strings.File);
            openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem(Strings.Open___, null, openToolStripMenuItem_Click, Keys.Control | Keys.O) { ToolTipText = Strings.Loads_a_system_detection_from_file };
            saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem(Strings.Save___, null, saveToolStripMenuItem_Click, Keys.Control | Keys.S) { ToolTipText = Strings.Saves_the_current_system_detection_to_a_file };
            sendAsEMailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem(Strings.Send_As_E_Mail___, null, sendAsEMailToolStripMenuItem_Click) { ToolTipText = Strings.Sends_the_current_system_detection_as_e_mail };
            exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem(Strings.Exit, null, exitToolStripMenuItem_Click);
            detectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem(Strings.Detection);
            detectInstalledComponentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem(Strings.Detect_Installed_Components___, null, detectInstalledComponentsToolStripMenuItem_Click, Keys.F5) { ToolTipText = Strings.Detects_installed_draderex_components_and_its_dependencies };
            detectAdvancedSystemInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem(Strings.Detect_Advanced_System_Information, null, detectAdvancedSystemInformationToolStripMenuItem_Click, Keys.F3);
            exportRegistrySettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem(Strings.Export_recommended_registry_settings___, null, exportRegistrySettingsToolStripMenuItem_Click);
            removeEventlogTimespanLimitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem(Strings.Remove_Eventlog_Timespan_Limit, null, removeEventlogTimespanLimitToolStripMenuItem_Click);
            splitContainer = new System.Windows.Forms.SplitContainer();
            treeView = new System.Windows.Forms.TreeView();
            listView = new System.Windows.Forms.ListView();
            textBoxContents = new System.Windows.Forms.TextBox();
            contextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem(Strings.Copy, null, copyToolStripMenuItem_Click, Keys.Control | Keys.C);
            showFullTextContentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem(Strings.Show_full_text_contents, null, showFullTextContentsToolStripMenuItem_Click);
            imageList = new System.Windows.Forms.ImageList();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { openToolStripMenuItem, saveToolStripMenuItem, sendAsEMailToolStripMenuItem, new ToolStripSeparator(), exitToolStripMenuItem });
            detectionToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { detectInstalledComponentsToolStripMenuItem, detectAdvancedSystemInformationToolStripMenuItem, new ToolStripSeparator(), exportRegistrySettingsToolStripMenuItem, removeEventlogTimespanLimitToolStripMenuItem });
            menuStrip.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem, detectionToolStripMenuItem });
            // 
            // imageList
            // 
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.ImageSize = new System.Drawing.Size(16, 16);
            foreach (Color color in new[] { Color.ForestGreen, Color.Gray, Color.Orange, Color.RoyalBlue, Color.Gold, Color.Red })
                imageList.Images.Add(StateImage(color));
            // 
            // treeView
            // 
            treeView.Dock = DockStyle.Fill;
            treeView.HideSelection = false;
            treeView.ImageList = imageList;
            treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
            // 
            // listView
            // 
            listView.Dock = DockStyle.Fill;
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.Columns.Add(Strings.Name, 260);
            listView.Columns.Add(Strings.Value, 420);
            listView.ContextMenuStrip = contextMenuStrip;
            listView.DoubleClick += new EventHandler(listView_DoubleClick);
            // 
            // textBoxContents
            // 
            textBoxContents.Dock = DockStyle.Fill;
            textBoxContents.Multiline = true;
            textBoxContents.ReadOnly = true;
            textBoxContents.ScrollBars = ScrollBars.Both;
            textBoxContents.WordWrap = false;
            textBoxContents.Font = new Font(FontFamily.GenericMonospace, 9F);
            textBoxContents.ContextMenuStrip = contextMenuStrip;
            textBoxContents.Visible = false;
            // 
            // contextMenuStrip
            // 
            contextMenuStrip.Items.AddRange(new ToolStripItem[] { copyToolStripMenuItem, showFullTextContentsToolStripMenuItem });
            // 
            // splitContainer
            // 
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.Size = new System.Drawing.Size(1000, 616);
            splitContainer.FixedPanel = FixedPanel.Panel1;
            splitContainer.Panel1.Controls.Add(treeView);
            splitContainer.Panel2.Controls.Add(listView);
            splitContainer.Panel2.Controls.Add(textBoxContents);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 640);
            this.Controls.Add(splitContainer);
            this.Controls.Add(menuStrip);
            this.MainMenuStrip = menuStrip;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.MainForm_Load);
            splitContainer.SplitterDistance = 360;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }



    /// <summary>
    /// A progress dialog whose bar advances one step per Next call; it cannot be closed, by the
    /// user or by code, until CanClose is true.
    /// </summary>
    public class ProgressForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Gets or sets a value which defines whether the form can be closed or not.
        /// </summary>
        public bool CanClose;

        private System.ComponentModel.IContainer components;

        public System.Windows.Forms.ProgressBar progressBar;
        public System.Windows.Forms.Label labelMessage;

        public ProgressForm(int maxValue)
        {
            //
            // Windows Form-Designer-Unterstützung
            //
            InitializeComponent();

            // init member of ProgressForm
            labelMessage.Text = Properties.Strings.Detecting_information___;
            // Value starts at the ProgressBar default, so maxValue is the number of Next calls
            // needed before the form can close.
            setMaxProgress(maxValue);
            CanClose = false;


        }


        /// <summary>
        /// Performs the next step in detection, i.e. it increments the value of the progress bar and
        /// sets the label text to the value given in the parameter detectorName.
        /// </summary>
        /// <param name="detectorName"></param>
        public void Next(string detectorName = "")
        {
            // The value stops at Maximum, so extra calls only change the label; with maxValue 3,
            // the third call reaches the maximum and sets CanClose.
            if (progressBar.Value != progressBar.Maximum)
                progressBar.Value++;
            // set message
            labelMessage.Text = detectorName + " ...";

            // Lets pending window messages, such as repaints of the bar and label, be handled
            // while the caller keeps the thread busy.
            Application.DoEvents();

            // set the member
            CanClose = (progressBar.Value == progressBar.Maximum);
        }

        /// <summary>
        /// Abort closing the form if not completed, i.e. if progressBar.Value is not equal to progressBar.Maximum.
        /// This will prevent the user of the forcefully closing the form thus not getting any results back.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProgressForm_FormClosing(System.Object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Close requests are cancelled until CanClose is true, so a caller that makes fewer
            // Next calls than the maximum must set CanClose itself before closing.
            e.Cancel = !CanClose;
        }


        public void setMaxProgress(int maxValue) 
        {
            progressBar.Maximum = maxValue;
        }

        /// <summary>
        /// Der trotz Verwendung im Designer notwendige Bereinigungscode.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!(components == null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region "Vom Windows Form-Designer generierter Code"

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressForm));
            progressBar = new System.Windows.Forms.ProgressBar();
            labelMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            progressBar.Location = new System.Drawing.Point(13, 13);
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(279, 23);
            progressBar.TabIndex = 0;
            // 
            // labelMessage
            // 
            labelMessage.AutoSize = true;
            labelMessage.Location = new System.Drawing.Point(13, 43);
            labelMessage.Name = "labelMessage";
            labelMessage.Size = new System.Drawing.Size(116, 13);
            labelMessage.TabIndex = 1;
            labelMessage.Text = "Detecting information...";
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(305, 70);
            this.Controls.Add(labelMessage);
            this.Controls.Add(progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "draderex.VersionDetector"; /* (Do not localize) */
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProgressForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }



    /// <summary>
    /// A tree node that carries either list rows or a text; each constructor sets just one of them,
    /// and AfterSelect prefers the rows if both are later set.
    /// </summary>
    public class TreeNodeEx : TreeNode
    {
        public System.Windows.Forms.ListViewItem[] ListViewItems;
        public string Data;

        public TreeNodeEx(string text, System.Windows.Forms.ListViewItem[] listViewItems)
            : base(text)
        {
            ListViewItems = listViewItems;
        }
        public TreeNodeEx(string text, string data)
            : base(text)
        {
            Data = data;
        }
        /// <summary>
        /// The same image index is used for the normal and the selected state, so a node's icon
        /// does not change when it is selected.
        /// </summary>
        public TreeNodeEx(string text, int imageIndex, System.Windows.Forms.ListViewItem[] listViewItems)
            : base(text, imageIndex, imageIndex)
        {
            ListViewItems = listViewItems;
        }
        public TreeNodeEx(string text, int imageIndex, string data)
            : base(text, imageIndex, imageIndex)
        {
            Data = data;
        }

        public TreeNodeEx(string text, System.Windows.Forms.ListViewItem[] listViewItems, TreeNode[] childNodes)
            : base(text, childNodes)
        {
            ListViewItems = listViewItems;
        }
        public TreeNodeEx(string text, string data, TreeNode[] childNodes)
            : base(text, childNodes)
        {
            Data = data;
        }
        public TreeNodeEx(string text, int imageIndex, System.Windows.Forms.ListViewItem[] listViewItems, TreeNode[] childNodes)
            : base(text, imageIndex, imageIndex, childNodes)
        {
            ListViewItems = listViewItems;
        }
        public TreeNodeEx(string text, int imageIndex, string data, TreeNode[] childNodes)
            : base(text, imageIndex, imageIndex, childNodes)
        {
            Data = data;
        }
    }  
}
