using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Microsoft.Win32;
using System.ComponentModel;
using System.IO;

namespace  DalreRel.Tools.Outlook.Connector.MAPI {
	/// <summary>
	/// Base class for classes that abstract some of the MAPI API as a
	/// wrapper for native API calls.
	/// </summary>
	abstract class MAPIWrapper : IDisposable {
		#region Static Variables

		static IntPtr _hMapiDll;
		/// <summary>
		/// Reference count shared by all instances; MAPIInitialize runs only on the first increment
		/// and MAPIUninitialize only when it returns to zero.
		/// </summary>
		static int _mapiInitialized;

		#endregion

		#region Instance Variables

		IntPtr _session;
		NativeMethods.IMalloc _malloc;
		bool _initialized;

		#endregion

		#region Instance Constructors

		/// <summary>
		/// Initializes a new <see cref="MAPIWrapper"/> instance.
		/// </summary>
		protected MAPIWrapper() {
			// Any failure here calls Dispose, which calls Uninitialize only if Initialize succeeded,
			// so the count is balanced even when the constructor throws.
			try {
				Initialize();
				_initialized = true;
				
				// Initialize the MAPI environment
				_malloc = NativeMethods.MAPIGetDefaultMalloc();
				int hr = NativeMethods.OpenIMsgSession(_malloc, 0, out _session);
				if (hr < 0) Marshal.ThrowExceptionForHR(hr);
			} catch {
				// If an exception was thrown (e.g. timeout), then make sure we clean up before re-throwing.
				Dispose();
				throw;
			}
		}

		/// <summary>
		/// The finalizer only reaches this path when Dispose was never called; Dispose suppresses
		/// it.
		/// </summary>
		~MAPIWrapper() {
			Dispose(false);
		}

		#endregion
		#region IDisposable Members

		/// <summary>
		/// Releases all the resources used by this <see cref="MAPIWrapper"/>.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Initializes the MAPI.
		/// </summary>
		public static void Initialize() {
			// Remember current working directory (and reset it later) 
			//  to prevent path mismatch from MAPIInitialize (it's still buggy).
			string oldWorkingDir = Environment.CurrentDirectory;
			try {
				// The post-increment is applied before the library loads, so a failed load must
				// undo it in the catch below.
				if(_mapiInitialized++ == 0) {
					// We load MAPI dynamically - this makes sure we're loading the correct library.
					try {
                        // The library path is read from the registry so the messaging library
                        // installed with the mail client is loaded, not whatever one the search
                        // path finds first.
                        using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\Mail\Microsoft Outlook")) {
                            if (rk == null) throw new FileNotFoundException("Registry key for library MSMAPI32.DLL not found.");
                            var microsoftOutlookPath = (rk.GetValue("DLLPathEx") as string);
                            if (string.IsNullOrEmpty(microsoftOutlookPath)) throw new FileNotFoundException("Registry key for library MSMAPI32.DLL not found.");
                            _hMapiDll = NativeMethods.LoadLibrary(microsoftOutlookPath);
                            if (_hMapiDll == IntPtr.Zero) {
                                // Load failed
                                throw new Win32Exception(Marshal.GetLastWin32Error());
                            }
                        }
					} catch(Exception ex) {
						// Decrement for failed initialization.
						--_mapiInitialized;
						// The inner message is appended so the caller sees why loading failed.
						throw new InvalidOperationException(@"A valid installation of Microsoft Outlook was not found. Outlook features are not available. " + ex.Message);
					}
					Trace.TraceInformation("MAPIInitialize");
					// Multithreaded notifications and service mode are requested so initialization
					// does not depend on a message loop on the calling thread.
					NativeMethods.MAPIINIT_0	pMapiInit = new NativeMethods.MAPIINIT_0(NativeMethods.MAPI_INIT_VERSION.VERSION_0, NativeMethods.MAPI_INIT_FLAGS.MAPI_MULTITHREAD_NOTIFICATIONS | NativeMethods.MAPI_INIT_FLAGS.MAPI_NT_SERVICE);
					int hr = NativeMethods.MAPIInitialize(ref pMapiInit);
					if(hr < 0) {
						--_mapiInitialized;
						Marshal.ThrowExceptionForHR(hr);
					}
				}
			} finally {
				// Restore current working directory again (if changed).
				if(!string.Equals(oldWorkingDir, Environment.CurrentDirectory, StringComparison.InvariantCultureIgnoreCase)) {
					Trace.WriteLine(String.Format(@"DalreRel.Tools.Outlook - Initialize: Working directory changed from {0} to {1}. Resetting.", oldWorkingDir, Environment.CurrentDirectory));
					Environment.CurrentDirectory = oldWorkingDir;
				}
			}
		}

		/// <summary>
		/// Uninitializes the MAPI.
		/// </summary>
		public static void Uninitialize() {
			string oldWorkingDir = Environment.CurrentDirectory;
			try {
				// Each Uninitialize must match an earlier Initialize; an extra call drives the
				// count below zero and the next Initialize will skip MAPIInitialize.
				if(--_mapiInitialized == 0) {
					Trace.TraceInformation("MAPIUninitialize");
					NativeMethods.MAPIUninitialize();
				}
			} finally {
				if(!string.Equals(oldWorkingDir, Environment.CurrentDirectory, StringComparison.InvariantCultureIgnoreCase)) {
					Trace.WriteLine(String.Format(@"DalreRel.Tools.Outlook - Uninitialize: Working directory changed from {0} to {1}. Resetting.", oldWorkingDir, Environment.CurrentDirectory));
					Environment.CurrentDirectory = oldWorkingDir;
				}
			}
		}

		#endregion

		#region Instance Methods

		/// <summary>
		/// Releases the unmanaged resources used by this <see cref="MAPIWrapper"/> and optionally
		/// releases the managed resources.
		/// </summary>
		/// <param name="disposing">If true, also releases the managed resources.</param>
		protected virtual void Dispose(bool disposing) {
			// Each field is cleared after release so a second Dispose, or the finalizer after a
			// failed constructor, releases nothing twice; Uninitialize runs once, and only if this
			// instance initialized.
			if(_session != IntPtr.Zero) {
				NativeMethods.CloseIMsgSession(_session);
				_session = IntPtr.Zero;
			}
			if(_malloc != null) {
				NativeMethods.ReleaseComObject(_malloc);
				_malloc = null;
			}
			if(_initialized) {
				_initialized = false;
				Uninitialize();
			}
		}

		/// <summary>
		/// Gets a handle to hte MAPI session.
		/// </summary>
		protected IntPtr Session {
			get { return _session; }
		}

		/// <summary>
		/// Gets a reference to the memory allocator COM interface.
		/// </summary>
		protected NativeMethods.IMalloc Malloc {
			get { return _malloc; }
		}

		#endregion
	}
}
