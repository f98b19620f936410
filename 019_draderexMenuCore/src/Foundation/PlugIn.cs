using draderex.Menu.Core.Interfaces;


namespace draderex.Menu.Core.Foundation
{
   /// <summary>
   /// Exposes services of the client to the PlugIns.
   /// </summary>
   public static class PlugIn
   {
      /// <summary>
      /// Gets all PlugIn instances of type <typeparamref name="PlugIn"/> which are available.
      /// </summary>
      /// <typeparam name="PlugIn">
      /// The type of PlugIn to return instances for.
      /// </typeparam>
      /// <returns>
      /// The available instances of <c>PlugIn</c>.
      /// </returns>
      public static PlugIn[] GetPlugIns<PlugIn>() where PlugIn : class, IPlugIn
      {
         // The generic parameter is named PlugIn and hides this class's name inside the method.
         // Both lookups go to PlugInManager.Current.
         return PlugInManager.Current.GetPlugIns<PlugIn>();
      }

      /// <summary>
      /// Gets the first PlugIn instance of type <typeparamref name="PlugIn"/> which is available.
      /// </summary>
      /// <typeparam name="PlugIn">
      /// The type of PlugIn to return an instance for.
      /// </typeparam>
      /// <returns>
      /// An available instance of <c>PlugIn</c>.
      /// </returns>
      public static PlugIn GetPlugIn<PlugIn>() where PlugIn : class, IPlugIn
      {
         return PlugInManager.Current.GetPlugIn<PlugIn>();
      }


      #region Services
      /// <summary>
      /// Holds the <see cref="IAMSSessionProxy"/> implementation.
      /// </summary>
      private static IAMSSessionProxy _draderexSessionProxy;


      /// <summary>
      /// Holds the <see cref="IMdiParentForm"/> implementation.
      /// </summary>
      private static IMdiParentForm _mdiParentForm;


      /// <summary>
      /// Holds the <see cref="IMdiManager"/> implementation.
      /// </summary>
      private static IMdiManager _mdiManager;

      /// <summary>
      /// Holds the <see cref="ICommonDocumentProtocolHandler"/> implementation.
      /// </summary>
      private static ICommonDocumentProtocolHandler _commonDocumentProtocolHandler;

      /// <summary>
      /// Holds the <see cref="IMenuProvider"/> implementation.
      /// </summary>
      private static IMenuProvider _menuProvider;

      /// <summary>
      /// Holds the <see cref="IWorkspaceManager"/> implementation.
      /// </summary>
      private static IWorkspaceManager _workspaceManager;


      /// <summary>
      /// Holds the <see cref="IDiagnosticsManager"/> implementation.
      /// </summary>
      private static IDiagnosticsManager _diagnosticsManager;


      /// <summary>
      /// Holds the <see cref="IEnvironmentInfo"/> implementation.
      /// </summary>
      private static IEnvironmentInfo _environmentInfo;


      /// <summary>
      /// Holds the <see cref="ITempFileManager"/> implementation.
      /// </summary>
      private static ITempFileManager _tempFileManager;


      /// <summary>
      /// Holds the <see cref="IToolWindowManager"/> implementation.
      /// </summary>
      private static IToolWindowManager _toolWindowManager;


      /// <summary>
      /// Holds the <see cref="IStatusBarProvider"/> implementation.
      /// </summary>
      private static IStatusBarProvider _statusBarProvider;


      /// <summary>
      /// Holds the <see cref="IPreviewEventProcessor"/> implementation.
      /// </summary>
      private static IPreviewEventProcessor _previewEventProcessor;


      /// <summary>
      /// Gets or sets the <see cref="IAMSSessionProxy"/> implementation of the PlugIn.
      /// </summary>
      /// <value>The <see cref="IAMSSessionProxy"/> implementation.</value>
      /// <exception cref="System.InvalidOperationException">
      /// This property has been set already.
      /// </exception>
      public static IAMSSessionProxy DRADEREXSessionProxy
      {
         // Every service below follows the same rule. It may be set only while it is null; a
         // second non-null assignment throws. Assigning null leaves the slot open for a later
         // assignment.
         get { return _draderexSessionProxy; }
         set
         {
            // The check and the assignment are not synchronized, so this check alone does not rule
            // out two threads setting the service at the same time.
            if (_draderexSessionProxy != null)
               throw new System.InvalidOperationException("DRADEREXSessionProxy has already been set.");

            // The catalogs call ExpandSystemEnvironment on this service while scanning. It must
            // therefore be set before any catalog's GetPlugInInfos runs, or the scan fails and
            // only a warning is logged.
            _draderexSessionProxy = value;
         }
      }


      /// <summary>
      /// Gets or sets the <see cref="IMdiParentForm"/> implementation of the PlugIn.
      /// </summary>
      /// <value>The <see cref="IMdiParentForm"/> implementation.</value>
      /// <exception cref="System.InvalidOperationException">
      /// This property has been set already.
      /// </exception>
      public static IMdiParentForm MdiParentForm
      {
         get { return _mdiParentForm; }
         set
         {
            if (_mdiParentForm != null)
               throw new System.InvalidOperationException("MdiParentForm has already been set.");

            _mdiParentForm = value;
         }
      }


      /// <summary>
      /// Gets or sets the <see cref="IMdiManager"/> implementation of the PlugIn.
      /// </summary>
      /// <value>The <see cref="IMdiManager"/> implementation.</value>
      /// <exception cref="System.InvalidOperationException">
      /// This property has been set already.
      /// </exception>
      public static IMdiManager MdiManager
      {
         get { return _mdiManager; }
         set
         {
            if (_mdiManager != null)
               throw new System.InvalidOperationException("MdiManager has already been set.");

            _mdiManager = value;
         }
      }


      /// <summary>
      /// Gets or sets the <see cref="ICommonDocumentProtocolHandler"/> implementation of the PlugIn.
      /// </summary>
      /// <value>The <see cref="ICommonDocumentProtocolHandler"/> implementation.</value>
      /// <exception cref="System.InvalidOperationException">
      /// This property has been set already.
      /// </exception>
      public static ICommonDocumentProtocolHandler CommonDocumentProtocolHandler
      {
         get { return _commonDocumentProtocolHandler; }
         set
         {
            if (_commonDocumentProtocolHandler != null)
               throw new System.InvalidOperationException("CommonDocumentProtocolHandler has already been set.");

            _commonDocumentProtocolHandler = value;
         }
      }

      /// <summary>
      /// Gets or sets the <see cref="IMenuProvider"/> implementation of the PlugIn.
      /// </summary>
      /// <value>The <see cref="IMenuProvider"/> implementation.</value>
      /// <exception cref="System.InvalidOperationException">
      /// This property has been set already.
      /// </exception>
      public static IMenuProvider MenuProvider
      {
         get { return _menuProvider; }
         set
         {
            if (_menuProvider != null)
               throw new System.InvalidOperationException("MenuProvider has already been set.");

            _menuProvider = value;
         }
      }

      /// <summary>
      /// Gets or sets the <see cref="IWorkspaceManager"/> implementation of the PlugIn.
      /// </summary>
      /// <value>The <see cref="IWorkspaceManager"/> implementation.</value>
      /// <exception cref="System.InvalidOperationException">
      /// This property has been set already.
      /// </exception>
      public static IWorkspaceManager WorkspaceManager
      {
         get { return _workspaceManager; }
         set
         {
            if (_workspaceManager != null)
               throw new System.InvalidOperationException("WorkspaceManager has already been set.");

            _workspaceManager = value;
         }
      }


      /// <summary>
      /// Gets or sets the <see cref="IDiagnosticsManager"/> implementation of the PlugIn.
      /// </summary>
      /// <value>The <see cref="IDiagnosticsManager"/> implementation.</value>
      /// <exception cref="System.InvalidOperationException">
      /// This property has been set already.
      /// </exception>
      public static IDiagnosticsManager DiagnosticsManager
      {
         get { return _diagnosticsManager; }
         set
         {
            if (_diagnosticsManager != null)
               throw new System.InvalidOperationException("DiagnosticsManager has already been set.");

            // The catalogs report every scan error through this service. It must be set before
            // scanning, or logging in the catch blocks throws.
            _diagnosticsManager = value;
         }
      }


      /// <summary>
      /// Gets or sets the <see cref="IEnvironmentInfo"/> implementation of the PlugIn.
      /// </summary>
      /// <value>The <see cref="IEnvironmentInfo"/> implementation.</value>
      /// <exception cref="System.InvalidOperationException">
      /// This property has been set already.
      /// </exception>
      public static IEnvironmentInfo EnvironmentInfo
      {
         get { return _environmentInfo; }
         set
         {
            if (_environmentInfo != null)
               throw new System.InvalidOperationException("EnvironmentInfo has already been set.");

            _environmentInfo = value;
         }
      }


      /// <summary>
      /// Gets or sets the <see cref="ITempFileManager"/> implementation of the PlugIn.
      /// </summary>
      /// <value>The <see cref="ITempFileManager"/> implementation.</value>
      /// <exception cref="System.InvalidOperationException">
      /// This property has been set already.
      /// </exception>
      public static ITempFileManager TempFileManager
      {
         get { return _tempFileManager; }
         set
         {
            if (_tempFileManager != null)
               throw new System.InvalidOperationException("TempFileManager has already been set.");

            _tempFileManager = value;
         }
      }


      /// <summary>
      /// Gets or sets the <see cref="IToolWindowManager"/> implementation of the PlugIn.
      /// </summary>
      /// <value>The <see cref="IToolWindowManager"/> implementation.</value>
      /// <exception cref="System.InvalidOperationException">
      /// This property has been set already.
      /// </exception>
      public static IToolWindowManager ToolWindowManager
      {
         get { return _toolWindowManager; }
         set
         {
            if (_toolWindowManager != null)
               throw new System.InvalidOperationException("ToolWindowManager has already been set.");

            _toolWindowManager = value;
         }
      }


      /// <summary>
      /// Gets or sets the <see cref="IStatusBarProvider"/> implementation of the PlugIn.
      /// </summary>
      /// <value>The <see cref="IStatusBarProvider"/> implementation.</value>
      /// <exception cref="System.InvalidOperationException">
      /// This property has been set already.
      /// </exception>
      public static IStatusBarProvider StatusBarProvider
      {
         get { return _statusBarProvider; }
         set
         {
            if (_statusBarProvider != null)
               throw new System.InvalidOperationException("StatusBarProvider has already been set.");

            _statusBarProvider = value;
         }
      }


      /// <summary>
      /// Gets or sets the <see cref="IPreviewEventProcessor"/> implementation of the PlugIn.
      /// </summary>
      /// <value>The <see cref="IPreviewEventProcessor"/> implementation.</value>
      /// <exception cref="System.InvalidOperationException">
      /// This property has been set already.
      /// </exception>
      public static IPreviewEventProcessor PreviewEventProcessor
      {
         get { return _previewEventProcessor; }
         set
         {
            if (_previewEventProcessor != null)
               throw new System.InvalidOperationException("PreviewEventProcessor has already been set.");

            _previewEventProcessor = value;
         }
      }
      #endregion // Services
   }
}
