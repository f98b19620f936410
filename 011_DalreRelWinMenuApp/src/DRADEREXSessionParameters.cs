/*
 * Adapts an IAMSSession to IAMSSessionParameters. The flags and the data container version are
 * read live from the session on each access, while StartMinimized, DisplayAsTerminal and
 * ResetSettings are plain stored values.
 */
using System;
using draderex.Menu.Core.Interfaces;
using DRADEREX.Win32;

namespace DalreRel.Win.MenuApp
{
    class DRADEREXSessionParameters : IAMSSessionParameters
    {
        #region Fields

        private DRADEREX.Win32.IAMSSession _draderexSession;
        private string _errorReportsEMail;

        #endregion

        #region Constructors

        public DRADEREXSessionParameters(DRADEREX.Win32.IAMSSession draderexSession)
        {
            this._draderexSession = draderexSession;
        }

        #endregion

        #region IAMSSessionParameters Members

        public bool DevelopmentEnabled
        {
            get { return _draderexSession.IsDevelopmentEnabled(); }
        }

        public bool PresentationBuild
        {
            get { return _draderexSession.IsPresentationBuild(); }
        }

        public bool AdminUser
        {
            get { return this._draderexSession.IsAdminUser(); }
        }

        /// <summary>
        /// Only code in the same assembly can set this; other callers can only read it.
        /// </summary>
        public bool StartMinimized
        {
            get;
            internal set;
        }

        public bool DisplayAsTerminal
        {
            get;
            set;
        }

        public bool ResetSettings
        {
            get;
            set;
        }

        public DataContainerVersion DataContainerVersion
        {
            get { return _draderexSession.DataContainerVersion; }
        }

        public string ErrorReportsEMail
        {
            get
            {
                if (String.IsNullOrEmpty(this._errorReportsEMail))
                {
                    if (_draderexSession != null && _draderexSession.Version >= new Version(4, 2, 0, 0))
                    {
                        this._errorReportsEMail = _draderexSession.GetConfigParam("", "MAIL_TO_ADDRESS_SYSTEM_MANAGER",
                            _draderexSession.IsDevelopmentEnabled() || _draderexSession.IsPresentationBuild() ? "support@vendor.example" : null);
                    }
                    else
                    {
                        this._errorReportsEMail = "support@vendor.example";
                    }
                }
                return _errorReportsEMail;
            }
        }

        #endregion
    }
}
