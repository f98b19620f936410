/*
 * Provides the options page for unread-message polling as an ISettingsSupported plug-in. The
 * UIControl getter creates or reuses an instance, then refills it from common settings through
 * _DiscardUIChanges. ApplyUIChanges writes the interval and tray-notification choice back only
 * while the group is enabled. The group is enabled only when the session allows service "WFLP210"
 * and the backend version is at least 4.0.0.0. Load, Save and PersistSettingsSupported take no
 * part in persistence here.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using DalreRel.Win.MenuApp.Interfaces;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using System.Collections.Generic;
using static draderex.Menu.Core.Foundation.PlugIn;

namespace DalreRel.Win.MenuApp
{
    public class MessageSettingsControl : UserControl, ISettingsSupported, IPlugIn
    {
        #region Fields

        /// <summary>
        /// Refers to the instance shown in the dialog. The constructor points it at itself, and
        /// UIControl replaces it once that instance is disposed. As a result, the plug-in object
        /// and the displayed control can be different instances.
        /// </summary>
        private MessageSettingsControl _messageSettingsControl;

        private IContainer components;
        private GroupBox groupBoxMessages;
        private CheckBox checkBoxMessagesShowNotification;
        private NumericUpDown numericUpDownUnreadMessagesPollInterval;
        private Label labelUnreadMessagePollInterval;

        #endregion

        #region Constructors

        public MessageSettingsControl()
        {
            InitializeComponent();

            //Init localized strings
            this.groupBoxMessages.Text = Resources.Strings.Messages;
            this.labelUnreadMessagePollInterval.Text = Resources.Strings.Interval_for_checking_the_inbox_for_unread_messages__in_minutes__;
            this.checkBoxMessagesShowNotification.Text = Resources.Strings.Show_notification_in_system_tray_if_I_have_unread_messages_in_my_inbox;


            _messageSettingsControl = this;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The group's Enabled state also serves as the flag ApplyUIChanges checks before saving
        /// anything.
        /// </summary>
        public bool MessageEnabled
        {
            get
            {
                return this.groupBoxMessages.Enabled;
            }
            set
            {
                this.groupBoxMessages.Enabled = value;
            }
        }

        /// <summary>
        /// The setter goes through NumericUpDown, whose designer range is 1 to 1440. A stored
        /// interval outside that range makes the assignment throw.
        /// </summary>
        public int MessagePollInterval
        {
            get
            {
                return (int)this.numericUpDownUnreadMessagesPollInterval.Value;
            }
            set
            {
                this.numericUpDownUnreadMessagesPollInterval.Value = value;
            }
        }

        public bool MessageShowNotificationInTray
        {
            get
            {
                return this.checkBoxMessagesShowNotification.Checked;
            }
            set
            {
                this.checkBoxMessagesShowNotification.Checked = value;
            }
        }


        #endregion

        #region EventHandlers

        /// <summary>
        /// When the group is disabled, the common settings stay exactly as they were.
        /// </summary>
        void ISettingsSupported.ApplyUIChanges()
        {
            if (_messageSettingsControl != null)
            {
                if (_messageSettingsControl.MessageEnabled)
                {
                    PlugIn.GetPlugIn<ISettingsProvider>().CommonSettings.MainForm_MessageShowNotificationInTray = _messageSettingsControl.MessageShowNotificationInTray;
                    PlugIn.GetPlugIn<ISettingsProvider>().CommonSettings.MainForm_MessagePollInterval = _messageSettingsControl.MessagePollInterval;
                }
            }
        }

        void ISettingsSupported.DiscardUIChanges()
        {
            _DiscardUIChanges();
        }

        private void _DiscardUIChanges()
        {
            if (_messageSettingsControl != null)
            {
                _messageSettingsControl.MessageEnabled = PlugIn.DRADEREXSessionProxy.IsServiceAllowed("WFLP210") && PlugIn.DRADEREXSessionProxy.Version >= new Version(4, 0, 0, 0);
                _messageSettingsControl.MessagePollInterval = PlugIn.GetPlugIn<ISettingsProvider>().CommonSettings.MainForm_MessagePollInterval;
                _messageSettingsControl.MessageShowNotificationInTray = PlugIn.GetPlugIn<ISettingsProvider>().CommonSettings.MainForm_MessageShowNotificationInTray && _messageSettingsControl.MessageEnabled && PlugIn.DRADEREXSessionProxy.Version >= new Version(4,0,0,0);

                // A disposed instance is forgotten so that UIControl builds a fresh one next time.
                if (_messageSettingsControl.IsDisposed)
                {
                    _messageSettingsControl = null;
                }
            }
        }

        void ISettingsSupported.Load(Dictionary<string, string> settings)
        {
        }

        /// <summary>
        /// False, matching Load doing nothing and Save returning null.
        /// </summary>
        bool ISettingsSupported.PersistSettingsSupported
        {
            get
            {
                return false;
            }
        }

        Dictionary<string, string> ISettingsSupported.Save()
        {
            return null;
        }

        Control ISettingsSupported.UIControl
        {
            get
            {
                // Each access returns a control reset to the stored settings, so edits from an
                // earlier showing that were never applied are gone.
                if (_messageSettingsControl == null || _messageSettingsControl.IsDisposed)
                {
                    _messageSettingsControl = new MessageSettingsControl();
                }

                _DiscardUIChanges();

                return _messageSettingsControl;
            }
        }

        string ISettingsSupported.UIControlCaption
        {
            get
            {
                return Resources.Strings.Messages;
            }
        }

        Image ISettingsSupported.UIControlIcon
        {
            get
            {
                return Properties.Resources.Envelope;
            }
        }

        /// <summary>
        /// OptionsDialog multiplies this by 100, so this page sorts under key 1200 unless another
        /// plug-in already holds it.
        /// </summary>
        int ISettingsSupported.UIControlMergeOrder
        {
            get
            {
                return 12;
            }
        }

        bool ISettingsSupported.UIControlSupported
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer generated Methods
        /// <summary>
        /// The designer sets the interval range to 1 to 1440 with a default of 10. The constructor
        /// replaces the texts with localized strings.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MessageSettingsControl));
            this.groupBoxMessages = new GroupBox();
            this.numericUpDownUnreadMessagesPollInterval = new NumericUpDown();
            this.labelUnreadMessagePollInterval = new Label();
            this.checkBoxMessagesShowNotification = new CheckBox();
            this.groupBoxMessages.SuspendLayout();
            ((ISupportInitialize)this.numericUpDownUnreadMessagesPollInterval).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxMessages
            // 
            resources.ApplyResources(this.groupBoxMessages, "groupBoxMessages");
            this.groupBoxMessages.Controls.Add(this.numericUpDownUnreadMessagesPollInterval);
            this.groupBoxMessages.Controls.Add(this.labelUnreadMessagePollInterval);
            this.groupBoxMessages.Controls.Add(this.checkBoxMessagesShowNotification);
            this.groupBoxMessages.Name = "groupBoxMessages";
            this.groupBoxMessages.TabStop = false;
            // 
            // numericUpDownUnreadMessagesPollInterval
            // 
            resources.ApplyResources(this.numericUpDownUnreadMessagesPollInterval, "numericUpDownUnreadMessagesPollInterval");
            this.numericUpDownUnreadMessagesPollInterval.Maximum = 1440;
            this.numericUpDownUnreadMessagesPollInterval.Minimum = 1;
            this.numericUpDownUnreadMessagesPollInterval.Name = "numericUpDownUnreadMessagesPollInterval";
            this.numericUpDownUnreadMessagesPollInterval.Value = 10;
            // 
            // labelUnreadMessagePollInterval
            // 
            resources.ApplyResources(this.labelUnreadMessagePollInterval, "labelUnreadMessagePollInterval");
            this.labelUnreadMessagePollInterval.Name = "labelUnreadMessagePollInterval";
            // 
            // checkBoxMessagesShowNotification
            // 
            resources.ApplyResources(this.checkBoxMessagesShowNotification, "checkBoxMessagesShowNotification");
            this.checkBoxMessagesShowNotification.Name = "checkBoxMessagesShowNotification";
            this.checkBoxMessagesShowNotification.UseVisualStyleBackColor = true;
            // 
            // MessageSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxMessages);
            this.Name = "MessageSettingsControl";
            this.groupBoxMessages.ResumeLayout(false);
            ((ISupportInitialize)this.numericUpDownUnreadMessagesPollInterval).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
