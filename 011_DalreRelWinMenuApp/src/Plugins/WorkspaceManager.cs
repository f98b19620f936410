/*
 * Saves and restores the application's window layout as workspace XML files with the .amsws
 * extension, and fills the File menu with entries for the workspaces stored under the favorites
 * folder. Storing asks the MDI manager and the tool window manager to serialize themselves into an
 * "amsws" root element stamped with a version. Restoring reads that element, may ask the user to
 * confirm, closes the open windows, and restores the dock layout and then the MDI windows while
 * the main form is hidden. The last workspace name and path are shared state that drive the window
 * title and the "save current workspace" menu entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.Plugins
{
  public class WorkspaceManager : draderex.Menu.Core.Interfaces.IWorkspaceManager, draderex.Menu.Core.Interfaces.IPlugIn, draderex.Menu.Core.Interfaces.IMenuExtension, draderex.Menu.Core.Interfaces.IParamSupported
  {
    /// <summary>
    /// Written into every stored workspace; a file carrying a higher number triggers a
    /// compatibility warning when it is restored.
    /// </summary>
    private const int CONFIG_VERSION = 3;
    /// <summary>
    /// Set after a successful save or a successful restore from a file, and cleared by every
    /// element-based restore. When it names an existing file, the menu offers to overwrite it.
    /// </summary>
    private string _lastWorkspacePath;
    private string _lastWorkspaceName;
    private bool _startupMode = false;

    /// <summary>
    /// Registers this instance as the global workspace manager, so it must be constructed before
    /// other code reads PlugIn.WorkspaceManager.
    /// </summary>
    public WorkspaceManager()
    {
      PlugIn.WorkspaceManager = this;
    }

    #region IWorkspaceManager Members

    string draderex.Menu.Core.Interfaces.IWorkspaceManager.CurrentWorkspaceName
    {
      get
      {
        // A name that is empty or one of the two placeholders, with no path, yields the localized
        // "no workspace" text. A placeholder with a path still set is returned as it is by the
        // next check.
        if ((String.IsNullOrEmpty(_lastWorkspaceName)) || (_lastWorkspaceName == "_None_") || (_lastWorkspaceName == "_StartPage_"))
        {
          if (String.IsNullOrEmpty(_lastWorkspacePath))
          {
            return DalreRel.Win.MenuApp.Resources.Strings.No_Workspace;
          }
        }
        if (!String.IsNullOrEmpty(_lastWorkspaceName))
        {
          return _lastWorkspaceName;
        }


        // Reached only when the name is empty but a path is set. The name is taken from the file
        // name without its last extension, so "Sales.v2.amsws" gives "Sales.v2", while ".amsws" is
        // kept whole because its only dot is at index 0.
        FileInfo fi = new FileInfo(_lastWorkspacePath);
        string name = fi.Name;
        if (name.LastIndexOf('.') > 0)
        {
          name = name.Substring(0, name.LastIndexOf('.'));
        }
        return name;
      }
    }

    void draderex.Menu.Core.Interfaces.IWorkspaceManager.RestoreWorkspace(string workspaceFile)
    {
      _Restore(workspaceFile);
    }

    void draderex.Menu.Core.Interfaces.IWorkspaceManager.RestoreWorkspace(string workspaceName, XmlElement xmlWorkspace)
    {
      _Restore(workspaceName, xmlWorkspace);
    }

    XmlElement draderex.Menu.Core.Interfaces.IWorkspaceManager.StoreWorkspace(string workspaceName, XmlDocument xmlDoc)
    {
      return this._StoreWorkspace(workspaceName, xmlDoc);
    }

    bool draderex.Menu.Core.Interfaces.IWorkspaceManager.StartupMode
    {
      get
      {
        return this._startupMode;
      }
      set
      {
        this._startupMode = value;
        // Passes the flag on to the tool window manager so both components stay in the same mode.
        PlugIn.ToolWindowManager.StartupMode = value;
      }
    }

    #endregion

    #region Store

    private void _StoreWorkspace()
    {
      SaveFileDialog dlg = new SaveFileDialog();
      dlg.AddExtension = true;
      dlg.CheckFileExists = false;
      dlg.CheckPathExists = true;
      // OverwritePrompt is off below, so choosing an existing file replaces it without asking.
      dlg.DefaultExt = "amsws";
      dlg.DereferenceLinks = true;
      dlg.Filter = DalreRel.Win.MenuApp.Resources.Strings.draderex_Workspace_files____amsws____amsws;
      dlg.FilterIndex = 0;
      dlg.InitialDirectory = System.IO.Path.Combine(PlugIn.EnvironmentInfo.FavoritesPath, "draderex.Workspaces");
      dlg.OverwritePrompt = false;
      dlg.Title = DalreRel.Win.MenuApp.Resources.Strings.Store_Workspace;

      DialogResult res = dlg.ShowDialog(PlugIn.MdiParentForm);
      // Only Cancel aborts; any other result continues with the chosen file name.
      if (res == DialogResult.Cancel)
      {
        return;
      }

      _StoreWorkspace(dlg.FileName);
    }

    private void _StoreWorkspace(string workspacePath)
    {
      // The workspace name is the file name without its extension, for example "Team.amsws" gives
      // "Team".
      FileInfo fi = new FileInfo(workspacePath);
      string name = fi.Name;
      int i = name.LastIndexOf('.');
      if (i > 0)
      {
        name = name.Substring(0, i);
      }
      try
      {
        XmlDocument xmlDoc = new XmlDocument();

        XmlElement xmlWorkspace = _StoreWorkspace(name, xmlDoc);
        // A null element means the XML builder already reported and logged its own failure, so
        // nothing is saved.
        if (xmlWorkspace != null)
        {
          xmlDoc.AppendChild(xmlWorkspace);
          xmlDoc.Save(workspacePath);

          // These are updated only after Save returns; if Save throws, the catch block runs and
          // the previous workspace stays current.
          _lastWorkspaceName = name;
          _lastWorkspacePath = workspacePath;
        }

        PlugIn.MdiParentForm.UpdateWindowTitle();

        // Reset of last action
        PlugIn.StatusBarProvider.Reset();
        
        // Recent-Liste erweitern
        DalreRel.Tools.LinkHelper.TelraTix.AddWorkspaceToRecent(workspacePath, null);
      }
      catch (Exception ex)
      {
        MessageBox.Show(String.Format(DalreRel.Win.MenuApp.Resources.Strings.Error_storing_workspace__The_workspace__0__could_not_be_stored_completely_, name), DalreRel.Win.MenuApp.Resources.Strings.Store_Workspace, MessageBoxButtons.OK, MessageBoxIcon.Error);
        PlugIn.DiagnosticsManager.LogError(ex);
      }
    }

    /// <summary>
    /// Builds the root "amsws" element from the MDI and tool window state. The element is not
    /// attached to the document; the caller decides where to append it.
    /// </summary>
    private XmlElement _StoreWorkspace(string workspaceName, XmlDocument xmlParent)
    {
      try
      {
        XmlElement xmlWorkspace = xmlParent.CreateElement("amsws");
        xmlWorkspace.AppendChild(PlugIn.MdiManager.Store(xmlParent));
        xmlWorkspace.AppendChild(PlugIn.ToolWindowManager.Store(xmlParent));

        XmlHelper.AddAttribute(xmlWorkspace, "Version", CONFIG_VERSION.ToString());
        return xmlWorkspace;
      }
      catch (Exception ex)
      {
        MessageBox.Show(String.Format(DalreRel.Win.MenuApp.Resources.Strings.Error_storing_workspace__The_workspace__0__could_not_be_stored_completely_, workspaceName), DalreRel.Win.MenuApp.Resources.Strings.Store_Workspace, MessageBoxButtons.OK, MessageBoxIcon.Error);
        PlugIn.DiagnosticsManager.LogError(ex);
        return null;
      }
    }

    #endregion

    #region Restore

    private void _Restore(string workspaceFile)
    {
      // A missing file is ignored silently, with no message.
      if (!System.IO.File.Exists(workspaceFile))
      {
        return;
      }

      // Placeholder shown in the error message if something fails before the real name is known.
      string workspaceName = "<unknown>";
      try
      {
        // use the case of the file name on disk
        workspaceFile = Directory.GetFiles(new System.IO.FileInfo(workspaceFile).DirectoryName, new System.IO.FileInfo(workspaceFile).Name).FirstOrDefault() ?? workspaceFile;

        workspaceName = new System.IO.FileInfo(workspaceFile).Name;
        int i = workspaceName.LastIndexOf('.');
        if (i > 0)
        {
          workspaceName = workspaceName.Substring(0, i);
        }

        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.Load(workspaceFile);
        // Only a document whose root element is "amsws" is restored; any other XML is ignored
        // without a message.
        XmlElement xmlWorkspace = xmlDocument.SelectSingleNode("/amsws") as XmlElement;
        if (xmlWorkspace != null)
        {
            // The name, the path and the recent list change only when the restore reports success.
            // The element overload clears the path in its finally block, and this sets it again.
            if (this._Restore(workspaceName, xmlWorkspace))
            {
                _lastWorkspaceName = workspaceName;
                _lastWorkspacePath = workspaceFile;

                // Recent-Liste erweitern
                DalreRel.Tools.LinkHelper.TelraTix.AddWorkspaceToRecent(workspaceFile, null);
            }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(String.Format(DalreRel.Win.MenuApp.Resources.Strings.Error_restoring_workspace__The_workspace__0__could_not_be_restored_, workspaceName), DalreRel.Win.MenuApp.Resources.Strings.Restore_Workspace, MessageBoxButtons.OK, MessageBoxIcon.Error);
        PlugIn.DiagnosticsManager.LogError(ex);
      }
    }

    private bool _Restore(string workspaceName, XmlElement xmlWorkspace)
    {
      ProgressForm progressForm = null;
      // Saved so the finally block can put back the taskbar setting that is changed while the form
      // is hidden.
      bool saveShowInTaskBar = PlugIn.MdiParentForm.Form.ShowInTaskbar;

      try
      {
          XmlAttribute xmlAttrib = xmlWorkspace.Attributes["Version"];
          int result = 0;
          if (xmlAttrib != null)
          {
              // A missing or non-numeric Version attribute leaves the result at 0, which passes
              // the check below.
              Int32.TryParse((xmlAttrib.Value ?? String.Empty), out result);
          }
          if (result > CONFIG_VERSION)
          {
              // Only newer files trigger this prompt, and it defaults to No. Older or equal
              // versions load without asking.
              DialogResult dlgResult = MessageBox.Show(DalreRel.Win.MenuApp.Resources.Strings.The_workspace_you_are_trying_to_load_is_not_compatible_to_this_client__If_you_continue__loading_might_fail_or_the_workspace_could_be_corrupted__Would_you_like_to_continue_, DalreRel.Win.MenuApp.Resources.Strings.Restore_Workspace, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
              if (dlgResult == DialogResult.No)
              {
                  return false;
              }
          }

          bool askBeforeRestore = false;
          // The user is asked first only if some open child window shows an address other than the
          // home URL. Windows at the home page, or with no address, are closed without a prompt.
          foreach (IMdiChildForm child in PlugIn.MdiManager.AllChildForms)
          {
              if ((child != null) && (child.Address != null) && !UrlHelper.UrlEquals(child.Address, PlugIn.MdiParentForm.HomeUrl, true))
              {
                  askBeforeRestore = true;
                  break;
              }
          }
          if (askBeforeRestore)
          {
              DialogResult result2 = MessageBox.Show(null, string.Format(DalreRel.Win.MenuApp.Resources.Strings.To_load_the_workspace___0___all_open_service_windows_will_be_closed__Do_you_want_to_continue_, workspaceName), DalreRel.Win.MenuApp.Resources.Strings.Restore_Workspace, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
              if (result2 == DialogResult.No)
              {
                  // Because the finally block writes workspaceName back into the current name,
                  // setting it here keeps the current name unchanged when the user declines.
                  workspaceName = this._lastWorkspaceName;
                  return false;
              }
          }

          // This flag is what the "isrestoring" parameter reports to other components while the
          // windows are rebuilt.
          App.WindowRestoreInProgress = true;
          // Hides the main form and suspends its layout, so the windows being closed and reopened
          // are not shown one by one. The finally block reverses these steps.
          PlugIn.MdiParentForm.Form.Opacity = 0.0;
          PlugIn.MdiParentForm.Form.ShowInTaskbar = false;
          PlugIn.MdiParentForm.Form.SuspendLayout();

          // The form is created with 4 steps, matching the four Next calls on the success path.
          progressForm = new ProgressForm(PlugIn.MdiParentForm.Icon, DalreRel.Win.MenuApp.Resources.Strings.Restore_Workspace, DalreRel.Win.MenuApp.Resources.Strings.Restoring_Workspace___, 4, System.Windows.Forms.FormStartPosition.CenterScreen);
          progressForm.Show(PlugIn.MdiParentForm);
          try
          {
            progressForm.Next();

            // Windows are closed before restoring, and the dock layout is restored before the MDI
            // windows.
            PlugIn.MdiManager.CloseAllWindows();
            progressForm.Next();

            // The XPath is absolute, so it is resolved from the document root and assumes the
            // element sits inside a document whose root is "amsws".
            XmlElement xmlDock = xmlWorkspace.SelectSingleNode("/amsws/DockManager") as XmlElement;
            if (xmlDock != null)
            {
              PlugIn.ToolWindowManager.Restore(xmlDock);
            }
            progressForm.Next();

            XmlElement xmlMdi = xmlWorkspace.SelectSingleNode("/amsws/MdiManagerWorkspace") as XmlElement;
            if (xmlMdi != null)
            {
              PlugIn.MdiManager.Restore(xmlMdi);
            }
          }
          catch (Exception ex)
          {
            // A failure inside the restore sequence is reported here and returns false; the
            // finally block still makes the form visible again.
            MessageBox.Show(String.Format(DalreRel.Win.MenuApp.Resources.Strings.Error_restoring_workspace__The_workspace__0__could_not_be_restored_, workspaceName), DalreRel.Win.MenuApp.Resources.Strings.Restore_Workspace, MessageBoxButtons.OK, MessageBoxIcon.Error);
            PlugIn.DiagnosticsManager.LogError(ex);
            return false;
          }

          progressForm.Next();

          return true;
      }
      finally
      {
        // Setting AllowClose before calling Close lets the progress form close when asked.
        if (progressForm != null)
        {
          progressForm.AllowClose = true;
          progressForm.Close();
        }

        PlugIn.MdiParentForm.Form.Opacity = 1.0;

        App.WindowRestoreInProgress = false;
        PlugIn.MdiParentForm.Form.ShowInTaskbar = saveShowInTaskBar;
        PlugIn.MdiParentForm.Form.Visible = true;
        PlugIn.MdiParentForm.Form.ResumeLayout();

        // Runs on every exit path, including a declined prompt. The path is cleared, so after an
        // element-based restore the "save current" menu entry stays hidden.
        _lastWorkspaceName = workspaceName;
        _lastWorkspacePath = null;

        // update window title
        PlugIn.MdiParentForm.UpdateWindowTitle();
        
        // Reset of last action
        PlugIn.StatusBarProvider.Reset();
        // Processes pending window messages so the restored form is repainted before control
        // returns.
        System.Windows.Forms.Application.DoEvents();
      }
    }
    #endregion

    #region IParamSupported Members

    bool draderex.Menu.Core.Interfaces.IParamSupported.ContainsParam(string param)
    {
      if (string.IsNullOrEmpty(param))
      {
        return false;
      }
      // Lower-casing makes the match case-insensitive, so "IsRestoring" and "ISRESTORING" are both
      // recognized.
      string keyUpper = param.ToLowerInvariant();
      if (keyUpper == "isrestoring")
      {
        return true;
      }
      return false;
    }

    string draderex.Menu.Core.Interfaces.IParamSupported.GetParam(string param, string defaultValue)
    {
      if (string.IsNullOrEmpty(param))
      {
        return defaultValue;
      }
      string keyUpper = param.ToLowerInvariant();
      if (keyUpper == "isrestoring")
      {
        // Returns "True" or "False" through bool.ToString while a restore is in progress.
        return App.WindowRestoreInProgress.ToString();
      }
      return defaultValue;
    }

    #endregion

    #region IMenuExtension Members

    bool draderex.Menu.Core.Interfaces.IMenuExtension.ExtendMenu(IMdiChildForm child, string menuName, IToolbarsManager manager, IToolbar tools)
    {
      // Changes the menu only for the "File" menu, and only when the workspace tools are present;
      // the method always returns true.
      if (manager.Tools.ContainsKey("FileSaveWorkspace") && (menuName == "File"))
      {
        if (PlugIn.DRADEREXSessionProxy.Version < new Version(4, 2, 0, 0))
        {
          manager.Tools["FileSaveWorkspace"].Visible = false;
          manager.Tools["FileSaveWorkspaceCurrent"].Visible = false;
          manager.Tools["FileLoadWorkspace"].Visible = false;
        }
        else
        {
          if (!String.IsNullOrEmpty(_lastWorkspacePath) && System.IO.File.Exists(_lastWorkspacePath))
          {
            manager.Tools["FileSaveWorkspaceCurrent"].Visible = true;
            manager.Tools["FileSaveWorkspaceCurrent"].Caption = String.Format(DalreRel.Win.MenuApp.Resources.Strings.Workspace_as__0_, _lastWorkspaceName);
          }
          else
          {
            manager.Tools["FileSaveWorkspaceCurrent"].Visible = false;
          }
          // Rebuilds the load submenu from disk each time the File menu is extended, and enables
          // it only when at least one entry was created.
          _GenerateStoredWorkspacesMenu(((IToolGroup)(object)manager.Tools["FileLoadWorkspace"]).Tools, null);
          manager.Tools["FileLoadWorkspace"].Enabled = (((IToolGroup)(object)manager.Tools["FileLoadWorkspace"]).Tools.Count > 0);
        }
      }
      return true;
    }


    bool draderex.Menu.Core.Interfaces.IMenuExtension.ProcessMenuClick(IMdiChildForm child, ITool tool)
    {
      string key = tool.Key;
      switch (key)
      {
        case "FileSaveWorkspace":
          _StoreWorkspace();
          // Keys handled here return false; keys not recognized fall through and return true.
          return false;

        case "FileSaveWorkspaceCurrent":
          // The last path is expected to point to an existing file, because ExtendMenu shows this
          // entry only in that case.
          FileInfo fi = new FileInfo(_lastWorkspacePath);
          if (fi.IsReadOnly)
          {
              MessageBox.Show(string.Format("Der Arbeitsbereich {0} ist schreibgeschützt und kann nicht gespeichert werden.", _lastWorkspaceName), DalreRel.Win.MenuApp.Resources.Strings.Store_Workspace, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }
          else
          {
              DialogResult res = MessageBox.Show(String.Format(DalreRel.Win.MenuApp.Resources.Strings.Do_you_really_want_to_overwrite_workspace__0__, _lastWorkspaceName), DalreRel.Win.MenuApp.Resources.Strings.Store_Workspace, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
              if (res == DialogResult.Yes)
              {
                  _StoreWorkspace(_lastWorkspacePath);
              }
          }
          return false;

        default:
          break;
      }

      if (key.StartsWith("WorkspaceRestore_"))
      {
        // The menu key holds the full file path after the prefix, so
        // "WorkspaceRestore_C:\ws\A.amsws" restores "C:\ws\A.amsws".
        string path = key.Substring("WorkspaceRestore_".Length);
        if (System.IO.File.Exists(path))
        {
          _Restore(path);
        }
        return false;
      }

      return true;
    }

    /// <summary>
    /// Recursive. The top-level call passes a null path, which clears the menu and starts at the
    /// workspaces folder under favorites. Nested calls pass a subfolder and fill the group created
    /// for it.
    /// </summary>
    private void _GenerateStoredWorkspacesMenu(IToolbar tools, string path)
    {
      PlugIn.MenuProvider.ToolbarsManager.BeginUpdate();
      if (String.IsNullOrEmpty(path))
      {
        _ClearMenu(tools);
        path = System.IO.Path.Combine(PlugIn.EnvironmentInfo.FavoritesPath, "draderex.Workspaces");
        if (!System.IO.Directory.Exists(path))
        {
          try
          {
            // If the folder cannot be created, the error is ignored and the existence check below
            // ends the method.
            System.IO.Directory.CreateDirectory(path);
          }
          catch
          {
          }
        }
      }

      if (!System.IO.Directory.Exists(path))
      {
        return;
      }

      string[] directories = System.IO.Directory.GetDirectories(path);
      foreach (string directory in directories)
      {
        // Each subfolder becomes a group with a random GUID key, labeled with the folder name, and
        // is filled recursively.
        IToolGroup group = tools.CreateToolGroup(Guid.NewGuid().ToString(), new DirectoryInfo(directory).Name, 0, false);
        _GenerateStoredWorkspacesMenu(group.Tools, directory);

        // A subfolder that yields no entries, even through its own subfolders, is removed so empty
        // groups do not appear in the menu.
        if (group.Tools.Count == 0)
        {
          // kein WS innerhalb der Gruppe, dann Gruppe löschen
          PlugIn.MenuProvider.ToolbarsManager.Tools.Remove(group);
        }
      }

      string[] files = System.IO.Directory.GetFiles(path, "*.amsws");
      foreach (string file in files)
      {
        string name = new FileInfo(file).Name;
        // The display name drops the extension, for example "Team.amsws" is shown as "Team".
        string displayName = name.Substring(0, name.LastIndexOf('.'));
        tools.CreateTool("WorkspaceRestore_" + file, displayName, 0, false);
      }
      PlugIn.MenuProvider.ToolbarsManager.EndUpdate();
    }


    private void _ClearMenu(IToolbar tools)
    {
      // Iterates backwards so removing an item does not shift the indexes of items not yet
      // visited. Groups are emptied recursively before they are removed themselves.
      for (int i = tools.Count - 1; i >= 0; i--)
      {
        ITool tool = tools[i];
        IToolGroup group = tool as IToolGroup;
        if (group != null)
        {
          _ClearMenu(group.Tools);
        }
        PlugIn.MenuProvider.ToolbarsManager.Tools.Remove(tool);
      }
    }

    #endregion
  }
}
