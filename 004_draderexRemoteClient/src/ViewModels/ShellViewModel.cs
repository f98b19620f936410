/*
 * Runs the main window of the remote client. It connects to a remote hub and waits for the hub to
 * send a record (ProvideDocuments) or to ask for a document to be opened (ShowDocument). The user
 * then collects files and picks a document type for them. On confirm, each file is saved through
 * ProFileService and its link is sent back with CommitLink. Hub handlers post their UI work
 * through _uiFactory, which is bound to the constructing thread, so the view model must be built
 * on the UI thread. CurrentDraderexInformation decides which commands are enabled, and every error
 * passes through _SetError into ErrorProvider.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using draderex.RemoteClient.Helpers;
using draderex.RemoteClient.Interfaces;
using draderex.RemoteClient.Services;
using draderex.RemoteClient.SignalR;
using draderex.Remote.Contracts;
using draderex.RemoteClient.Views;
using DalreRel.Tools.ProFile;
using Microsoft.AspNet.SignalR.Client;
using draderex.RemoteClient.Properties;

namespace draderex.RemoteClient.ViewModels
{
    public class ShellViewModel: ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Supplies the file-open dialog used by _OnAddDocuments.
        /// </summary>
        private readonly IWin32Provider _win32Provider = new Win32Provider();

        /// <summary>
        /// OnReconnect replaces this whole instance. Both the constructor and OnReconnect attach
        /// the same six handlers, and OnReconnect detaches them from the old instance first.
        /// </summary>
        private RemoteHubClient _remoteHubClient;

        /// <summary>
        /// Holds the current error. A null ExceptionStandard means there is no error, which is what
        /// ErrorsEncountered tests.
        /// </summary>
        private readonly ErrorProvider _errorProvider = new ErrorProvider();

        /// <summary>
        /// Provides the document types at construction, builds profile templates, saves files when
        /// confirming and opens documents for ShowDocument.
        /// </summary>
        private readonly ProFileService _proFileService = new ProFileService();

        /// <summary>
        /// Scheduler taken from the constructing thread's synchronization context. Work started
        /// through it runs on that thread, which WPF windows and bound collections require.
        /// </summary>
        private TaskFactory _uiFactory;

        /// <summary>
        /// Record announced by the hub. Null means no record is pending, and the add, confirm and
        /// cancel commands stay disabled until one arrives.
        /// </summary>
        private DraderexInformation _currentDraderexInformation = null;

        private bool _awaitingDocument = false;

        private bool _processingFiles = false;

        private bool _filesProcessed = false;

        /// <summary>
        /// Type given to newly added documents. Changing it also retypes the documents that are
        /// currently selected.
        /// </summary>
        private ProFileDocumentTypes _selectedDocumentType = null;

        private readonly ICommand _addDocuments;

        private readonly ICommand _removeDocuments;

        private readonly ICommand _confirmDocuments;

        private string _infoTitle;

        private string _infoMessage;

        private readonly ICommand _cancel;

        private ConnectionState _connectionState;

        private string _additionalInfo;

        private bool _canResetError;

        #endregion //Fields

        #region Properties

        /// <summary>
        /// Order matters here. Commands and Documents must exist before the hub client can call
        /// back, and the type list is loaded after Documents exists so the SelectedDocumentType
        /// setter can loop over it.
        /// </summary>
        public ShellViewModel()
        {
            // FromCurrentSynchronizationContext throws InvalidOperationException on a thread that
            // has no synchronization context.
            _uiFactory = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());

            DisplayName = "MainWindow";

            _confirmDocuments = new RelayCommand(param => _OnConfirmDocuments(), param => CanConfirmDocuments);
            _addDocuments = new RelayCommand(param => _OnAddDocuments(), param => CanAddDocuments);
            _removeDocuments = new RelayCommand(param => _OnRemoveDocuments(), param => CanRemoveDocuments);
            _cancel = new RelayCommand(param => _OnCancel(), param => CanCancel);
            ReconnectCommand = new RelayCommand(param => OnReconnect(), param => CanReconnect);
            // Nothing else sets CanReconnect, so the reconnect command stays enabled for the whole
            // lifetime of the view model.
            CanReconnect = true;
            Close = new RelayCommand(param => OnClose(), param => CanClose);
            ResetErrorCommand = new RelayCommand(param => _OnResetError(), param => CanResetError);
            

            Documents = new ObservableCollection<DocumentViewModel>();
            // Subscribing here lets every added document report IsSelected changes, which keeps
            // SelectedDocumentsCount current in the UI.
            Documents.CollectionChanged += _documents_CollectionChanged;

            // A null result from the service becomes an empty list. With no types,
            // SelectedDocumentType stays null.
            ProFileDocumentTypes = new ObservableCollection<ProFileDocumentTypes>(_proFileService.GetProFileDocumentTypes() ?? new List<ProFileDocumentTypes>());
            if (ProFileDocumentTypes.Count > 0)
            {
                SelectedDocumentType = ProFileDocumentTypes[0];
            }
            
            // Initial status, shown until the hub client reports its own state through
            // ConnectionStateChanged.
            ConnectionState = ConnectionState.Disconnected;

            // Handlers are attached before Connect so that state changes and callbacks raised
            // while connecting reach this view model.
            _remoteHubClient = new RemoteHubClient(_GetRemoteHubAddress());
            _remoteHubClient.ConnectionStateChanged += _remoteHubClient_ConnectionStateChanged;
            _remoteHubClient.Subscribed += _remoteHubClient_Subscribed;
            _remoteHubClient.ShowDocument += _remoteHubClient_ShowDocument;
            _remoteHubClient.ProvideDocuments += _remoteHubClient_ProvideDocuments;
            _remoteHubClient.LinkCommitted += _remoteHubClient_LinkCommitted;
            _remoteHubClient.ErrorCommitLink += _remoteHubClient_ErrorCommitLink;
            // The constructor goes on without waiting for the connection. Progress arrives later
            // through ConnectionStateChanged.
            _remoteHubClient.Connect();

            AwaitingDocument = true;
        }

        /// <summary>
        /// Creates a new Settings instance on each call and returns its RemoteHubAddress. The
        /// constructor and OnReconnect both use it.
        /// </summary>
        private string _GetRemoteHubAddress()
        {
            var setting = new draderex.RemoteClient.Properties.Settings();
            return setting.RemoteHubAddress;
        }

        /// <summary>
        /// Finds the entry by FileID, which _ProfileSaveDocument sent as Ref_DocID, and marks it
        /// Cancelled. Single throws if no entry has that ID or several do.
        /// </summary>
        private void _remoteHubClient_ErrorCommitLink(object sender, DraderexDocLinkInformation e)
        {
            var item = Documents.Where(doc => doc.FileID == e.Ref_DocID).Single();
            item.FileStatus = FileStatus.Cancelled;
            item.ToolTipFileStatus = Resources.FileStatusError;
        }

        /// <summary>
        /// Uses the same lookup as the error handler, then marks the entry Complete with the
        /// success tooltip.
        /// </summary>
        private void _remoteHubClient_LinkCommitted(object sender, DraderexDocLinkInformation e)
        {
            var item = Documents.Where(doc => doc.FileID == e.Ref_DocID).Single();
            item.FileStatus = FileStatus.Complete;
            item.ToolTipFileStatus = Resources.FileStatusSuccess;
        }     

        //Attribute "ProfileData" beinhaltet zuweisbare Dokumnetenklassen
        private void _UpdateDocumentTypes(DraderexInformation data)
        {
            // Types not named in ProfileData end up with IsKnownInDraderex false. With empty
            // ProfileData, the flags and the order are left exactly as they were.
            var knownTypes = new List<string>();

            if (!string.IsNullOrEmpty(data.ProfileData))
            {
                try
                {
                    var parser = new DraderexDataParser(data.ProfileData);
                    // A null or empty name list leaves knownTypes empty, so every type is marked
                    // unknown below. The parser's attributes are still taken in that case.
                    if (parser.DocumentTypeNames != null && parser.DocumentTypeNames.Count > 0)
                    {
                        knownTypes.AddRange(parser.DocumentTypeNames);                    
                    }

                    // These attributes go into CreateProFileTemplate for every document on
                    // confirm. They are replaced only when ProfileData is non-empty; only
                    // _OnCancel sets them to null.
                    DraderexAttributes = parser.Attributes;
                }
                catch (Exception ex)
                {
                    // Wraps any parser failure with the ProfileData error text and keeps the
                    // original as the inner exception. The type flags and order below are then
                    // left untouched.
                    throw new InvalidOperationException(Resources.ErrorParsingProfileData, ex);
                }

				//Alle Dokumentenklassen der Liste als bekannt markieren
				foreach (var documentType in ProFileDocumentTypes)
				{
                    // List Contains uses exact, case-sensitive string equality on Name.
                    documentType.IsKnownInDraderex = knownTypes.Contains(documentType.Name);
                }

                //Bekannte Dokumentenklassen ganz nach oben sortieren
                Sorters.Sort(ProFileDocumentTypes, x => !x.IsKnownInDraderex);
            }
        }

        /// <summary>
        /// Setting it also notifies CurrentDraderexInformationAvailable, which CanAddDocuments,
        /// CanConfirmDocuments and CanCancel depend on.
        /// </summary>
        public DraderexInformation CurrentDraderexInformation 
        {
            get { return _currentDraderexInformation; }
            set
            {
                if (value != _currentDraderexInformation)
                {
                    _currentDraderexInformation = value;
                    OnPropertyChanged(nameof(CurrentDraderexInformation));
                    OnPropertyChanged(nameof(CurrentDraderexInformationAvailable));
                }
            }
        }

        public bool CurrentDraderexInformationAvailable { get { return _currentDraderexInformation != null; } }

        /// <summary>
        /// Assigned by _UpdateDocumentTypes and set to null by _OnCancel. It is handed as it stands
        /// to CreateProFileTemplate for each document.
        /// </summary>
        public Dictionary<string, string> DraderexAttributes { get; set; }

        /// <summary>
        /// Gibt an, ob auf Dokumente vom DRADEREX gewartet wird
        /// </summary>
        public bool AwaitingDocument
        {
            get { return _awaitingDocument; }
            set
            {
                if (value != _awaitingDocument)
                {
                    _awaitingDocument = value;
                    OnPropertyChanged(nameof(AwaitingDocument));
                }
            }
        }
        
        /// <summary>
        /// Gibt an, ob im Moment Änderungen am Document übernommen werden.
        /// Abhängig von diesem Wert kann also das Dokument verändert werden.
        /// </summary>
        public bool ProcessingFiles
        {
            get { return _processingFiles; }
            set
            {
                if (value != _processingFiles)
                {
                    _processingFiles = value;
                    OnPropertyChanged(nameof(ProcessingFiles));
                    // ChangesAllowed is derived from the same field, so it is notified at the same
                    // time.
                    OnPropertyChanged(nameof(ChangesAllowed));
                }
            }
        }

        /// <summary>
        /// Die Gegenposition zu <see cref="ProcessingFiles" />
        /// </summary>
        public bool ChangesAllowed { get { return !_processingFiles; } }

        /// <summary>
        /// Gibt an ob Änderungen am Dokument(document)-Ergebnis akzeptiert wurden. Abhängig
        /// von diesem Wert können Informationen am (dokument)-Ergebnis angezeigt werden.
        /// </summary>
        public bool FilesProcessed
        {
            get { return _filesProcessed; }
            set
            {
                if (value != _filesProcessed)
                {
                    _filesProcessed = value;
                    OnPropertyChanged(nameof(FilesProcessed));
                }
            }
        }

        /// <summary>
        /// Created once in the constructor. _UpdateDocumentTypes reorders it in place so that known
        /// types come first.
        /// </summary>
        public ObservableCollection<ProFileDocumentTypes> ProFileDocumentTypes { get; private set; }
        public ProFileDocumentTypes SelectedDocumentType
        {
            get { return _selectedDocumentType; }
            set 
            { 
                // Reference comparison, so picking the same item again changes nothing and leaves
                // the documents alone.
                if (value != _selectedDocumentType)
                {
                    _selectedDocumentType = value;

                    //Aktualisiere die DocumentType-Properties der selektierten Documents
                    if (Documents != null)
                    {
                        foreach (var item in Documents)
                        {
                            if (item.IsSelected)
                            {
                                // Only selected documents take the new type. Unselected ones keep
                                // the type they were added with.
                                item.ProfileType = _selectedDocumentType.Name;
                            }
                        }
                    }
                }
            }
        }

        public ObservableCollection<DocumentViewModel> Documents { get; private set; }

        /// <summary>
        /// Die Anzahl der selektierten Dokumente
        /// </summary>
        public int SelectedDocumentsCount { get { return Documents.Count(item => item.IsSelected); } }
        #endregion //Properties

        #region Command zum Hinzufügen von Dokumenten

        public ICommand AddDocuments { get { return _addDocuments; } }

        /// <summary>
        /// Passes true to OpenFileDialog. A null or empty result adds nothing.
        /// </summary>
        private void _OnAddDocuments()
        {
            var fileName = _win32Provider.OpenFileDialog(true);
            if (!string.IsNullOrEmpty(fileName))
            {
                AddFileToAttach(fileName, false);
            }
        }

        /// <summary>
        /// Not backed by a field. ProvideDocuments raises a change under this name so that bindings
        /// read it again once a record is present.
        /// </summary>
        public bool CanAddDocuments
        {
            get { return Connected && CurrentDraderexInformationAvailable; }
        }

        #endregion //Command zum Hinzufügen von Dokumenten

        #region Command zum Entfernen von Dokumenten

        public ICommand RemoveDocuments { get { return _removeDocuments; } }

        /// <summary>
        /// Selected items are gathered first because removing from Documents while enumerating it
        /// would invalidate the enumerator. Each Remove also detaches the item's handler through
        /// _documents_CollectionChanged.
        /// </summary>
        private void _OnRemoveDocuments()
        {
            var selected = new List<DocumentViewModel>();

            //Finde selektierte Einträge
            foreach (var item in Documents)
            {
                if (item.IsSelected)
                {
                    selected.Add(item);
                }
            }

            //Lösche Einträge in der ObservableCollection
            foreach (var item in selected)
            {
                Documents.Remove(item);
            }
        }

        public bool CanRemoveDocuments
        {
            get { return SelectedDocumentsCount > 0; }
        }

        #endregion //Command zum Entfernen von Dokumenten

        #region Command zum Anbinden der Dokumente

        public ICommand ConfirmDocuments { get { return _confirmDocuments; } }

        public bool CanConfirmDocuments
        {
            // The && order matters: CurrentDraderexInformation is checked for null before its
            // TenantNumber is read. That TenantNumber is later read with .Value in
            // _PrepareDocument.
            get { return Documents.Count > 0 && CurrentDraderexInformationAvailable && ConnectionState == ConnectionState.Connected && CurrentDraderexInformation.TenantNumber.HasValue; }
        }

        /// <summary>
        /// Runs the batch on a background task. Documents are handled one at a time in list order:
        /// each is saved, and if that gives a link, the commit is waited for before the next
        /// document starts. A continuation then shows either the summary and hides the window, or
        /// an error and the history view. Finally it clears ProcessingFiles.
        /// </summary>
        private void _OnConfirmDocuments()
        {
            // Sets ChangesAllowed to false before the background work starts.
            ProcessingFiles = true;

            // Both locals are shared with the continuation. The continuation starts only after the
            // first task ends, so it reads their final values.
            var successAll = true;
            var statusBuilder = new StringBuilder();

            Task.Factory.StartNew(() =>
                {
                    var settings = new draderex.RemoteClient.Properties.Settings();
                    // Sets this task thread's UI culture from the Language setting so the
                    // Resources strings formatted below come out in that language.
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(settings.Language);

                    foreach (var item in Documents)
                    {
                        item.FileStatus = FileStatus.CurrentFile;
                        item.ToolTipFileStatus = Resources.FileStatusCurrent;
                        
                        var docLinkInformation = _PrepareDocument(item, DraderexAttributes);
                        // _PrepareDocument reports failure only through FileStatus. A
                        // ProFileException with DmsCode UserAbort gives Cancelled, and anything
                        // else gives ProFileError. In both cases it returns null, so no link is
                        // committed.
                        if (item.FileStatus == FileStatus.Cancelled)
                        {
                            successAll = false;
                            statusBuilder.AppendLine(string.Format(Resources.FileStatusCancelledInfo, item.FileName));
                            ProtocolService.WriteEntry(DateTime.Now, CurrentDraderexInformation.Text, item.FileName, item.ProfileType, "Cancelled", false);
                        }
                        else  if (item.FileStatus == FileStatus.ProFileError)
                        {
                            successAll = false;
                            statusBuilder.AppendLine(string.Format(Resources.ProFileErrorInfo, item.FileName, item.ToolTipFileStatus));
                            ProtocolService.WriteEntry(DateTime.Now, CurrentDraderexInformation.Text, item.FileName, item.ProfileType, "ProFile-Error: " + item.ToolTipFileStatus, false);
                        }

                        if (docLinkInformation != null)
                        {
                            // Blocks this background thread until the hub answers. If the commit
                            // task faults, Wait throws, which ends the loop and shows up in the
                            // continuation as t.Exception.
                            var task = _remoteHubClient.CommitLink(docLinkInformation);
                            task.Wait();
                            if (task.Result)
                            {
                                statusBuilder.AppendLine(string.Format(Resources.CommitLinkSuccess, item.FileName));
                                ProtocolService.WriteEntry(DateTime.Now, CurrentDraderexInformation.Text, item.FileName, item.ProfileType, "Success", true);
                            }
                            else
                            {
                                statusBuilder.AppendLine(string.Format(Resources.CommitLinkError, item.FileName));
                                successAll = false;
                                ProtocolService.WriteEntry(DateTime.Now, CurrentDraderexInformation.Text, item.FileName, item.ProfileType, "Error committing link", false);
                            }
                            
                        }
                    }
                }
            ).ContinueWith(t =>
                {
                    var settings = new draderex.RemoteClient.Properties.Settings();
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(settings.Language);

                    // An exception anywhere in the loop counts as a failure, even if every earlier
                    // entry succeeded.
                    if (t.Exception != null)
                    {
                        successAll = false;
                    }

                    // On success, the built summary stays in InfoMessage and the window is hidden.
                    // On failure, _SetError clears InfoTitle, InfoMessage and FilesProcessed, so
                    // the summary is not shown and the history view opens instead.
                    if (successAll)
                    {
                        InfoTitle = successAll ? Resources.NoProcessErrorsOccuredInfo : Resources.ProcessErrorsOccuredInfo;
                        InfoMessage = statusBuilder.ToString();

                        FilesProcessed = true;
                        // Window work is posted through _uiFactory so it runs on the UI thread.
                        _uiFactory.StartNew(() => HideWindowCommand.Execute(null));
                    }
                    else
                    {
                        _SetError(new Exception(Resources.ErrorsOccuredSeeProtocolMessage), false);

                        _uiFactory.StartNew(() => NavigationService.Navigate(ViewAddress.HistoryLogView));
                    }

                    ProcessingFiles = false;

                    // Runs after ProcessingFiles is cleared, so the requery reads the command
                    // states as they are after the batch.
                    _uiFactory.StartNew(() =>
                        {
                            Application.Current.MainWindow.Focus();
                            CommandManager.InvalidateRequerySuggested();
                        });
                }
            );
        }
        #endregion //Command zum Anbinden der Dokumente

        #region Titel und Meldungszeilen, die unter dem "Cancel" Button erscheinen

        /// <summary>
        /// Raises a change on every assignment, even when the value is equal, unlike the guarded
        /// setters above.
        /// </summary>
        public string InfoTitle    
        {
            get { return _infoTitle; }
            set
            {
                _infoTitle = value;
                OnPropertyChanged(nameof(InfoTitle));
            }
        }

        public string InfoMessage
        {
            get { return _infoMessage; }
            set
            {
                _infoMessage = value;
                OnPropertyChanged(nameof(InfoMessage));
            }
        }

        #endregion //Titel und Meldungszeilen, die unter dem "Cancel" Button erscheinen

        #region "Cancel"-Button

        public ICommand Cancel { get { return _cancel; } }

        //Schließt das Fenster unter ZurÜcksetzung aller Einstellungen
        private void _OnCancel()
        {
            Documents.Clear();
            CurrentDraderexInformation = null;
            DraderexAttributes = null;

            HideWindowCommand.Execute(null);
        }
        
        public bool CanCancel { get { return CurrentDraderexInformationAvailable; } }

        #endregion //"Cancel"-Button

        #region Command zum Neustarten der RemoteHub-Verbindung

        public ICommand ReconnectCommand { get; private set; }

        /// <summary>
        /// Clears errors and info lines, then swaps in a new RemoteHubClient. The old client is
        /// disconnected and all six handlers are detached first, so later events from it no longer
        /// reach this view model. The new client gets the same handlers before Connect is awaited.
        /// </summary>
        private async void OnReconnect()
        {
            _ResetErrors();
            
            FilesProcessed = false;
            InfoTitle = "";
            InfoMessage = "";

            try
            {
                _remoteHubClient.Disconnect();

                _remoteHubClient.ConnectionStateChanged -= _remoteHubClient_ConnectionStateChanged;
                _remoteHubClient.Subscribed -= _remoteHubClient_Subscribed;
                _remoteHubClient.ShowDocument -= _remoteHubClient_ShowDocument;
                _remoteHubClient.ProvideDocuments -= _remoteHubClient_ProvideDocuments;
                _remoteHubClient.LinkCommitted -= _remoteHubClient_LinkCommitted;
                _remoteHubClient.ErrorCommitLink -= _remoteHubClient_ErrorCommitLink;

                _remoteHubClient = new RemoteHubClient(_GetRemoteHubAddress());
                _remoteHubClient.ConnectionStateChanged += _remoteHubClient_ConnectionStateChanged;
                _remoteHubClient.Subscribed += _remoteHubClient_Subscribed;
                _remoteHubClient.ShowDocument += _remoteHubClient_ShowDocument;
                _remoteHubClient.ProvideDocuments += _remoteHubClient_ProvideDocuments;
                _remoteHubClient.LinkCommitted += _remoteHubClient_LinkCommitted;
                _remoteHubClient.ErrorCommitLink += _remoteHubClient_ErrorCommitLink;
                await _remoteHubClient.Connect();
            }
            catch (Exception ex)
            {
                // Any failure, including one from the awaited Connect, is shown with canReset
                // false, so ResetErrorCommand stays disabled for it.
                _SetError(ex);
            }            
        }

        public bool CanReconnect { get; private set; }

        #endregion //Command zum Neustarten der RemoteHub-Verbindung

        #region Command zum Schließen der Anwendung

        public ICommand Close { get; private set; }

        private void OnClose()
        {
        }

        public bool CanClose { get; private set; }

        #endregion //Command zum Schließen der Anwendung

        #region Tray-Icon Commands

        /// <summary>
        /// Builds a new command on each read. Its predicate enables it only while the main window
        /// is hidden.
        /// </summary>
        public ICommand ShowWindowCommand
        {
            get
            {
                return new RelayCommand(param =>
                {
                    Application.Current.MainWindow.Show();
                    Application.Current.MainWindow.Activate();
                },
                    param => Application.Current.MainWindow.IsVisible == false);
            }
        }
        /// <summary>
        /// Hides the main window rather than closing it, so this view model and its hub client stay
        /// alive. The confirm, cancel and reset flows call it directly.
        /// </summary>
        public ICommand HideWindowCommand
        {
            get
            {
                return new RelayCommand(param => Application.Current.MainWindow.Hide(),
                    param => Application.Current.MainWindow.IsVisible == true);
            }
        }
        public ICommand ExitApplicationCommand
        {
            get
            {
                return new RelayCommand(param => Application.Current.Shutdown());
            }
        }
        /// <summary>
        /// Shows the window and navigates its ContentFrame to the address given as parameter (a
        /// <see cref="ViewAddress" />); the frame is only found once the window has been shown.
        /// </summary>
        public ICommand NavigateCommand
        {
            get
            {
                return new RelayCommand(param =>
                {
                    ShowWindowCommand.Execute(null);
                    NavigationService.Navigate((Uri)param);
                });
            }
        }

        #endregion //Tray-Icon Commands

        /// <summary>
        /// Adds one entry with a new Guid as FileID. That ID is later sent as Ref_DocID, and
        /// LinkCommitted and ErrorCommitLink use it to find this entry. SelectedDocumentType must
        /// be set, because its Name is read first.
        /// </summary>
        public void AddFileToAttach(string fileName, bool isOutlook)
        {
            var profileType = SelectedDocumentType.Name;

            var document = new DocumentViewModel();
            document.FileStatus = FileStatus.New;
            // When isOutlook is false, fileName is a full path and only its name part is
            // displayed. When it is true, fileName is a bare name inside the temp folder; for
            // example "a.pdf" gets the source Path.GetTempPath() + "a.pdf".
            document.FileName = !isOutlook ? Path.GetFileName(fileName) : fileName;
            document.ProfileType = profileType;
            document.FileID = Guid.NewGuid();
            document.FileSource = !isOutlook ? fileName : Path.GetTempPath() + fileName;
            document.ToolTip = !isOutlook ? fileName : Resources.OutlookAttachmentPrefix + fileName;
            document.ToolTipFileStatus = Resources.FileStatusNew;
            Documents.Add(document);

            // Makes WPF re-read every CanExecute, so Confirm can become enabled now that Documents
            // is non-empty.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Builds the template from the item's type and the record's attributes, saves the file and
        /// adds TenantNumber. On failure it returns null and writes the outcome onto the item
        /// instead, so the caller can log it from FileStatus and ToolTipFileStatus.
        /// </summary>
        private DraderexDocLinkInformation _PrepareDocument(DocumentViewModel item, Dictionary<string, string> draderexAttributes)
        {
            try
            {
                //Profil-Template wird erstellt
                var templateProfile = _proFileService.CreateProFileTemplate(item.ProfileType, draderexAttributes);

                //DMS-DL wird mit folgenden Parametern aufgerufen: temporärer Dateiname && Profil-Template
                //DMS-DL gibt ProfilID als Rückgabewert aus
                var zielInfo = _ProfileSaveDocument(item, templateProfile);
                // TenantNumber was checked by CanConfirmDocuments before the batch was started.
                zielInfo.TenantNumber = CurrentDraderexInformation.TenantNumber.Value;

                return zielInfo;
            }
            catch (ProFileException proEx)
            {
                item.FileStatus = proEx.DmsCode == ProFileExceptionCode.UserAbort ? FileStatus.Cancelled : FileStatus.ProFileError;
                // Puts the service message and, if present, one level of inner message on separate
                // lines.
                var sb = new StringBuilder();
                sb.AppendLine(proEx.DmsMessage);
                if (proEx.InnerException != null)
                {
                    sb.AppendLine(proEx.InnerException.Message);
                }
                item.ToolTipFileStatus = sb.ToString();
            }
            catch (Exception ex)
            {
                item.FileStatus = FileStatus.ProFileError;
                item.ToolTipFileStatus = ex.Message;
            }

            return null;
        }

        /// <summary>
        /// SaveDocument receives the template as XML text and returns the profile ID. The rest of
        /// the link comes from the item and the current record. Description is the file name
        /// without its extension; for example, C:\x\report.pdf gives report.
        /// </summary>
        private DraderexDocLinkInformation _ProfileSaveDocument(DocumentViewModel item, System.Xml.Linq.XDocument templateProfile)
        {
            var profileId = _proFileService.SaveDocument(item.FileSource, templateProfile.ToString());

            return new DraderexDocLinkInformation()
            {
                Description = Path.GetFileNameWithoutExtension(new FileInfo(item.FileSource).Name),
                FilePath = item.FileSource,
                ProfileID = profileId,
                Ref_DocID = item.FileID,
                Ref_RecID = CurrentDraderexInformation.Ref_RecID,
                TableName = CurrentDraderexInformation.TableName
                , DocLinkType = CurrentDraderexInformation.DocLinkType
                , Struktur = CurrentDraderexInformation.Struktur
            };
        }
        
        /// <summary>
        /// Methode setzt Daten der ViewModelprovider-Anwendung um neue Dokumente entgegenzunehmen
        /// </summary>
        private void _Reset()
        {
            _ResetErrors();

            CurrentDraderexInformation = null;
            // Documents is bound to the UI, so callers run _Reset through _uiFactory and wait for
            // it.
            Documents.Clear();

            FilesProcessed = false;
        }

        #region Document-Collection Event-Handling

        //Sobald sich die Liste der verwalteten Documents ändert
        void _documents_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only items passed in NewItems or OldItems are attached or detached, which covers Add
            // and Remove.
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                foreach (DocumentViewModel document in e.NewItems)
                {
                    document.PropertyChanged += _document_PropertyChanged;
                }
            }
            if (e.OldItems != null && e.OldItems.Count > 0)
            {
                foreach (DocumentViewModel document in e.OldItems)
                {
                    document.PropertyChanged -= _document_PropertyChanged;
                }
            }
        }

        //Ein Document-ViewModel wurde geändert
        void _document_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //Anzahl der selektierten Dokumente wird ermittelt
            if (e.PropertyName == nameof(DocumentViewModel.IsSelected))
            {
                // The count is computed on each read, so raising the notification is all that is
                // needed when a selection changes.
                this.OnPropertyChanged(nameof(SelectedDocumentsCount));
            }
        }

        #endregion //Document-Collection Event-Handling

        #region RemoteHub-Netzwerkstatus

        public ConnectionState ConnectionState
        {
            get
            {
                return _connectionState;
            }
            private set
            {
                if (value != _connectionState)
                {
                    _connectionState = value;
                    // Connected and Connecting are derived from the same field, so they are
                    // notified together. Reaching Connected also clears any error, such as the one
                    // set when the status became Disconnected.
                    OnPropertyChanged(nameof(ConnectionState));
                    OnPropertyChanged(nameof(Connected));
                    OnPropertyChanged(nameof(Connecting));

                    if (_connectionState == ConnectionState.Connected)
                    {
                        _ResetErrors();
                    }
                }
            }
        }

        public bool Connected { get { return _connectionState == ConnectionState.Connected; } }
        
        /// <summary>
        /// Reconnecting counts as connecting, so the UI shows both the same way.
        /// </summary>
        public bool Connecting { get { return _connectionState == ConnectionState.Connecting || _connectionState == ConnectionState.Reconnecting; } }
        
        public string AdditionalInfo
        {
            get
            {
                return _additionalInfo;
            }
            private set
            {
                if (value != _additionalInfo)
                {
                    _additionalInfo = value;
                    OnPropertyChanged(nameof(AdditionalInfo));
                }
            }
        }

        /// <summary>
        /// Disconnected is treated as an error whose message is the status text, for example the
        /// AdditionalInfoNotConnected text with the hub address.
        /// </summary>
        public void UpdateStatus(ConnectionState state, string additionalInfo)
        {
            ConnectionState = state;
            AdditionalInfo = additionalInfo;

            if (ConnectionState == ConnectionState.Disconnected)
            {
                _SetError(new InvalidOperationException(additionalInfo));
            }
        }

        #endregion //RemoteHub-Netzwerkstatus

        #region RemoteHub Events

        //Verbindungsaufbau mit Server
        void _remoteHubClient_ConnectionStateChanged(object sender, ConnectionState e)
        {
            // Builds a status text with the hub address for each state; Reconnecting reuses the
            // connecting text. On Connected, the client also subscribes, and the Subscribed event
            // later replaces the text. The status update is posted to the UI thread.
            string info = "";
            switch (e)
            {
                case ConnectionState.Connected:
                    info = string.Format(Resources.AdditionalInfoConnected, _remoteHubClient.Address);
                    _remoteHubClient.Subscribe();
                    break;
                case ConnectionState.Connecting:
                    info = string.Format(Resources.AdditionalInfoConnecting, _remoteHubClient.Address);
                    break;
                case ConnectionState.Disconnected:
                    info = string.Format(Resources.AdditionalInfoNotConnected, _remoteHubClient.Address);
                    break;
                case ConnectionState.Reconnecting:
                    info = string.Format(Resources.AdditionalInfoConnecting, _remoteHubClient.Address);
                    break;
            }
            _uiFactory.StartNew(() => UpdateStatus(e, info));
        }  

        void _remoteHubClient_Subscribed(object sender, string e)
        {
            //Success
            var info = string.Format(Resources.AdditionalInfoSubscribed, _remoteHubClient.Address, e);
            // Unlike the state handler, this calls UpdateStatus directly rather than through
            // _uiFactory.
            UpdateStatus(ConnectionState.Connected, info);
        }

        private void _remoteHubClient_ProvideDocuments(object sender, DraderexInformation e)
        {
            // A non-null placeholder is set first, so CurrentDraderexInformationAvailable stays
            // true while the reset runs. The reset then sets it to null again.
            CurrentDraderexInformation = DraderexInformation.Empty;
            // Waits for the reset on the UI thread before new types and the record are applied, so
            // the reset's clearing cannot overwrite them.
            _uiFactory.StartNew(() => _Reset()).Wait();

            _uiFactory.StartNew(() =>
                {
                    try
                    {
                        // Both catches report the error with canReset false but do not stop the
                        // handler. The record is still set below, and the type flags and order
                        // stay as they were.
                        _UpdateDocumentTypes(e);
                    }
                    catch (InvalidOperationException ex)
                    {
                        _SetError(ex, false);
                    }
                    catch (Exception ex)
                    {
                        _SetError(ex, false);
                    }
                }
            ).Wait();

            // Assigned only after the reset and the type update have finished, which makes
            // CurrentDraderexInformationAvailable true again.
            CurrentDraderexInformation = e;
            AwaitingDocument = true;

            _uiFactory.StartNew(() =>
                {
                    // CanAddDocuments has no backing field, so raising its name makes bindings
                    // read it again now that a record is present.
                    OnPropertyChanged(nameof(CanAddDocuments));

                    Application.Current.MainWindow.Focus();
                    ShowWindowCommand.Execute(null);

                    NavigationService.Navigate(ViewAddress.ProvideDocumentsView);
                }
            );
        }
        
        /// <summary>
        /// Joins the message of the exception and of each inner exception, one per line, outermost
        /// first. A null exception gives an empty string.
        /// </summary>
        private string _BuildErrorMessage(Exception ex)
        {
            var builder = new StringBuilder();
            while (ex != null)
            {
                builder.AppendLine(ex.Message);
                ex = ex.InnerException;
            }
            return builder.ToString();
        }

        /// <summary>
        /// Clears any pending record and list on the UI thread, then opens the document with the
        /// given Guid, passed as text, into the temp folder. Success shows the FileOpened text; any
        /// failure becomes an error without the reset option.
        /// </summary>
        private void _remoteHubClient_ShowDocument(object sender, Guid e)
        {
            var settings = new draderex.RemoteClient.Properties.Settings();
            // Sets this thread's UI culture from the Language setting before any Resources strings
            // are read here.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(settings.Language);

            _uiFactory.StartNew(() => _Reset()).Wait();
            try
            {
                string tempPath = Path.GetTempPath();
                _proFileService.OpenDocument(e.ToString(), tempPath);
            
                InfoTitle = Resources.FileOpenedTitle;
                InfoMessage = Resources.FileOpened;
                FilesProcessed = true;
            }
            catch (Exception ex)
            {
                _SetError(ex, false);
            }
        }

        #endregion //RemoteHub Events

        #region Ausnahmen

        public ErrorProvider ErrorProvider 
        { 
            get { return _errorProvider; } 
        }

        /// <summary>
        /// True while ExceptionStandard holds an exception. _SetError(null) makes it false.
        /// </summary>
        public bool ErrorsEncountered 
        {
            get { return _errorProvider.ExceptionStandard != null; }
        }

        /// <summary>
        /// Methode aktualisert <see cref="ErrorProvider" /> und <see cref="ErrorsEncountered" />
        /// </summary>
        private void _SetError(Exception ex, bool canReset = false)
        {
            FilesProcessed = false; //Mit Fehlermeldung darf das dpocumente-Ergebniss nicht angezeigt werden

            // Clears the info lines so no earlier status text is shown next to the error or after
            // it is cleared.
            InfoTitle = null;
            InfoMessage = null;

            _errorProvider.ExceptionStandard = ex;
            OnPropertyChanged(nameof(ErrorProvider));
            OnPropertyChanged(nameof(ErrorsEncountered));

            // Every call sets this flag, so _SetError(null) also disables ResetErrorCommand again.
            CanResetError = canReset;
        }

        private void _ResetErrors()
        {
            FilesProcessed = false;
            // Passing null clears the error and the info lines and disables ResetErrorCommand.
            _SetError(null);
        }

        public ICommand ResetErrorCommand { get; private set; }

        /// <summary>
        /// Performs the same clearing as _ResetErrors.
        /// </summary>
        private void _OnResetError()
        {
            _SetError(null);
        }

        public bool CanResetError
        {
            get { return _canResetError; }
            set
            {
                if (value != _canResetError)
                {
                    _canResetError = value;
                    OnPropertyChanged(nameof(CanResetError));
                }
            }
        }
        
        #endregion //Ausnahmen
    }
}
