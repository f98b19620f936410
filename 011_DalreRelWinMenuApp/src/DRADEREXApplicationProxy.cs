/*
 * Publishes one COM object in the Running Object Table (ROT) so that other processes can find it
 * and ask the menu application to open links in new windows. RegisterInROT creates the proxy and
 * registers it under file monikers built from the backend bin path ending in amsgui.dll. It adds a
 * second entry with a client id query. It adds a third entry under the local bin path when one is
 * set. The returned cookies are kept in static fields so that UnregisterFromROT can revoke them
 * later. Open and Open2 reject calls until the main MDI form has a handle and ReadyToNavigate is
 * true, then hand the link to the form on its GUI thread.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using DalreRel.Interfaces;
using static draderex.Menu.Core.Foundation.PlugIn;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Windows.Forms;
using draderex.Menu.Core.Foundation;
using System.Globalization;
using DRADEREX.Win32;
using syneNor.Win32.Interop;
using static syneNor.Win32.Interop.Ole32;
using static syneNor.Win32.Interop.Kernel32;

namespace DalreRel.Win.MenuApp
{
    /// <summary>
    /// The constructor is private, so RegisterInROT is the only place that creates an instance, and
    /// that instance is the object placed in the ROT.
    /// </summary>
    [ComVisible(true)]
    [Guid("5523A38E-70CE-4dc8-ADD6-BA5134541ACB")]
    public class DRADEREXApplicationProxy: IAMSApplication
    {
        /// <summary>
        /// Zero means no entry is registered, and UnregisterFromROT relies on this to skip a
        /// Revoke. Because the fields are static, a second RegisterInROT call overwrites the
        /// earlier cookies.
        /// </summary>
        static int _rotRegisterId1 = 0; //hold registration id in ROT
        /// <summary>
        /// Cookie for the entry whose moniker carries the client id.
        /// </summary>
        static int _rotRegisterId2 = 0; //hold registration id in ROT
        /// <summary>
        /// Cookie for the local bin path entry. It is not assigned when LocalBinPath is empty.
        /// </summary>
        static int _rotRegisterId3 = 0; //hold registration id in ROT

        /// <summary>
        /// Starts false, so Open2 returns IntPtr.Zero for every request until something sets it to
        /// true.
        /// </summary>
        public bool ReadyToNavigate
        {
            get;
            set;
        }

        /// <summary>
        /// Captured when the proxy is constructed. Open2 puts these cultures back on whatever
        /// thread a COM call arrives on, so code it reaches formats and localizes the same way.
        /// </summary>
        readonly CultureInfo culture = CultureInfo.CurrentCulture;
        readonly CultureInfo uiCulture = CultureInfo.CurrentUICulture;

        #region Constructor
        private DRADEREXApplicationProxy()
        {
            ReadyToNavigate = false;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Opens the link without a parent window by passing IntPtr.Zero to Open2.
        /// </summary>
        public IntPtr Open(string bsLink)
        {
            return Open2(bsLink, IntPtr.Zero);
        }

        public IntPtr Open2(string bsLink, IntPtr hParent)
        {
            if (CultureInfo.CurrentCulture != culture)
            {
                CultureInfo.CurrentCulture = culture;
            }
            if (CultureInfo.CurrentUICulture != uiCulture)
            {
                CultureInfo.CurrentUICulture = uiCulture;
            }

            //when dalrerel menuapp window is not yet initialized, we refuse callback
            if (!MdiParentForm.Form.IsHandleCreated || !ReadyToNavigate)
            {
                return IntPtr.Zero;
            }

            //Ensure that the call is to run on the GUI thread 
            if (MdiParentForm.Form.InvokeRequired)
            {
                return (IntPtr)MdiParentForm.Form.Invoke(new Func<string, IntPtr, IntPtr>(Open2), bsLink, hParent);
            }

            // Enabled is read only after the switch to the GUI thread. A disabled main form
            // refuses the request just like an uninitialized one.
            if (!MdiParentForm.Form.Enabled)
            {
                return IntPtr.Zero;
            }

            // A link without a colon gets the scheme prefix. For example, "abc" becomes
            // "draderex:abc", while "x:abc" and null pass through unchanged.
            string draderexLink;
            if (bsLink != null && !bsLink.Contains(":"))
            {
                draderexLink = "draderex:" + bsLink;
            }
            else
            {
                draderexLink = bsLink;
            }

            // The handle returned by the form's session callback goes straight back to the COM
            // caller.
            return ((IAMSSessionCallback)MdiParentForm).OpenLinkInNewWindow(draderexLink, hParent);
        }

        //Called by frontend and supporting temporary ROT registrations too
        public static DRADEREXApplicationProxy RegisterInROT()
        {
            // Every call builds a new proxy and registers that instance, even if an earlier one is
            // still in the ROT.
            DRADEREXApplicationProxy callbackDraderex = new DRADEREXApplicationProxy();
            IRunningObjectTable rot = null;
            IMoniker objectMoniker = null;

            try
            {
                Ole32.UnsafeNativeMethods.GetRunningObjectTable(0, out rot);

                //Register singleton rot entry
                string objectName = Path.Combine(DRADEREXSessionProxy.Backend.BinPath, "amsgui.dll");
                Ole32.UnsafeNativeMethods.CreateFileMoniker(objectName, out objectMoniker);

                // ROTFLAGS_REGISTRATIONKEEPSALIVE makes the ROT hold a strong reference, so the
                // proxy stays alive until its entry is revoked.
                _rotRegisterId1 = rot.Register((
                    int)(
                    ROTFLAGS.ROTFLAGS_REGISTRATIONKEEPSALIVE
                    ), callbackDraderex, objectMoniker);

                Marshal.ReleaseComObject(objectMoniker);


                //Register singleton instance per client rot entry
                objectName = objectName + "?client=" + DRADEREXSessionProxy.Client.Id.ToString();
                Ole32.UnsafeNativeMethods.CreateFileMoniker(objectName, out objectMoniker);

                _rotRegisterId2 = rot.Register((
                    int)(
                    ROTFLAGS.ROTFLAGS_REGISTRATIONKEEPSALIVE
                    ), callbackDraderex, objectMoniker);
                Marshal.ReleaseComObject(objectMoniker);
                // Cleared so the finally block does not release an already released moniker.
                objectMoniker = null;

                if (!string.IsNullOrEmpty(DRADEREXSessionProxy.LocalBinPath))
                {
                    //Register singleton rot entry if local
                    objectName = Path.Combine(DRADEREXSessionProxy.LocalBinPath, "amsgui.dll");
                    Ole32.UnsafeNativeMethods.CreateFileMoniker(objectName, out objectMoniker);

                    _rotRegisterId3 = rot.Register((
                        int)(
                        ROTFLAGS.ROTFLAGS_REGISTRATIONKEEPSALIVE
                        ), callbackDraderex, objectMoniker);
                    Marshal.ReleaseComObject(objectMoniker);
                    objectMoniker = null;
                }

            }
            finally
            {
                // The finally block releases a moniker only if an exception left one outstanding,
                // and it releases the ROT in every case. Exceptions still propagate, and any
                // cookies stored before the failure remain set.
                if (objectMoniker != null)
                {
                    Marshal.ReleaseComObject(objectMoniker);
                }
                if (rot != null)
                {
                    Marshal.ReleaseComObject(rot);
                }
            }
            return callbackDraderex;
        }

        //Called by backend within frontend
        public static void UnregisterFromROT()
        {
            IRunningObjectTable rot = null;
            // The ROT is obtained before the try, so a failure here skips the finally release.
            Ole32.UnsafeNativeMethods.GetRunningObjectTable(0, out rot);
            try
            {
                if (_rotRegisterId2 != 0)
                {
                    //Releasing client dependent session bound marker
                    rot.Revoke(_rotRegisterId2);
                    _rotRegisterId2 = 0;
                }

                if (_rotRegisterId1 != 0)
                {
                    //Releasing global marker, which may be overwritten by other frontend instances meanwhile (don't care)
                    rot.Revoke(_rotRegisterId1);
                    _rotRegisterId1 = 0;
                }

                if (_rotRegisterId3 != 0)
                {
                    //Releasing local marker
                    rot.Revoke(_rotRegisterId3);
                    _rotRegisterId3 = 0;
                }
            }
            finally
            {
                Marshal.ReleaseComObject(rot);
            }
        }
        #endregion
    }
}
