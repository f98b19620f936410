namespace draderex.ProFileDmsClient {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    /// <summary>
    /// The Client object for using the ProFile DMS Webservice API.
    /// Has to be constructed with the base url of the services, or the full urls of the individual services. 
    /// Besides using the default constructor and assigning all urls step by step.
    /// </summary>
    public class DmsClient : IDmsClient {
        public DmsClient() {
            _ConstructBindings();
        }

        /// <summary>
        /// Constructs a new DMSClient instance.
        /// The servicesBaseAddress is the address of the base services endpoint. This should be the basic address and port the DMS Webservice is published under.
        /// This will be the full urls of the services directories. The code will attach the names of the services.
        /// </summary>
        /// <param name="servicesBaseAddress"></param>
        public DmsClient(string servicesBaseAddress) : this() {
            if (string.IsNullOrEmpty(servicesBaseAddress)) {
                throw new ArgumentNullException("servicesBaseAddress");
            }
            servicesBaseAddress = servicesBaseAddress.TrimEnd('/');
            AuthenticationServiceAddress = servicesBaseAddress + "/Procad.Profile.Services.Process.Services.AuthenticationService";
            DocumentServiceAddress       = servicesBaseAddress + "/Procad.Profile.Services.Process.Services.DocumentService";
            FileServiceAddress           = servicesBaseAddress + "/Procad.Profile.Services.Process.Services.FileService";
            LinkServiceAddress           = servicesBaseAddress + "/Procad.Profile.Services.Process.Services.LinkService";
        }

        /// <summary>
        /// Constructs a new DmsClient instance.
        /// The parameters are the full urls of the individual subservices of the DmsWebservice.
        /// </summary>
        /// <param name="authenticationServiceAddress">The full address of the authentication service.</param>
        /// <param name="documentServiceAddress">The full address of the document service.</param>
        /// <param name="fileServiceAddress">The full address of the file service.</param>
        /// <param name="linkServiceAddress">The full address of the link service.</param>
        public DmsClient(string authenticationServiceAddress, string documentServiceAddress, string fileServiceAddress, string linkServiceAddress) : this() {
            if (string.IsNullOrEmpty(authenticationServiceAddress)) {
                throw new ArgumentNullException("authenticationServiceAddress");
            }
            AuthenticationServiceAddress = authenticationServiceAddress;
            DocumentServiceAddress       = documentServiceAddress;
            FileServiceAddress           = fileServiceAddress;
            LinkServiceAddress           = linkServiceAddress;
        }

        /// <summary>
        /// This method should construct globally used bindings for the different services.
        /// </summary>
        private void _ConstructBindings() {
            // The DMS services with a very small Client<->Server data exchange, Document-, Authentication- and LinkService:
            _NetTcpBinding = new NetTcpBinding {
                MaxConnections = 100,
                MaxReceivedMessageSize = 52428800,
                SendTimeout = new TimeSpan(0, 5, 0),
                ReaderQuotas = {
                    MaxStringContentLength = 131072
                },
                Security = {
                    Mode = SecurityMode.None
                }
            };

            // As the _NetTcpBinding but with Transport Security. This will switch authentication mode to windows authentication and the password within the service call is ignored.
            _NetTcpBindingAuth = new NetTcpBinding {
                MaxConnections = 100,
                MaxReceivedMessageSize = 52428800,
                SendTimeout = new TimeSpan(0, 5, 0),
                ReaderQuotas = {
                    MaxStringContentLength = 131072
                },
                Security = {
                    Mode = SecurityMode.Transport
                }
            };

            // The DMS services with a huge Client<->Server data exchange, FileService (Documents!):
            _NetTcpBindingStream = new NetTcpBinding {
                MaxConnections = 100,
                TransferMode = TransferMode.Streamed,
                MaxReceivedMessageSize = 52428800,
                SendTimeout = new TimeSpan(0, 5, 0),
                ReaderQuotas = {
                    MaxArrayLength = 131072
                },
                Security = {
                    Mode = SecurityMode.None
                }
            };
        }

        /// <summary>
        /// The globally used Bindings for the DMS services
        /// </summary>
        private Binding _NetTcpBinding {
            get;
            set;
        }

        /// <summary>
        /// As the _NetTcpBinding but with Transport Security. This will switch authentication mode to windows authentication and the password within the service call is ignored.
        /// </summary>
        private Binding _NetTcpBindingAuth {
            get;
            set;
        }

        private Binding _NetTcpBindingStream {
            get;
            set;
        }

        /// <summary>
        /// Disposed status. Set to true after Dispose is called.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Login status. Set to true after the Authentication.Login are successfully called. (Logout will automatically set it back to false.)
        /// </summary>
        private bool _loggedIn = false;
        /// <summary>
        /// The user name the client authenticates with.
        /// </summary>
        private string _user = null;
        /// <summary>
        /// The password the client authenticates with.
        /// </summary>
        private string _password = null;
        /// <summary>
        /// The login language.
        /// </summary>
        private string _language = null;
        /// <summary>
        /// The authentication-client.
        /// </summary>
        private ProFileDmsClient.AuthenticationService.AuthenticationClient _authClient = null;
        /// <summary>
        /// The document-client.
        /// </summary>
        private ProFileDmsClient.DocumentService.DocumentClient _docClient = null;
        /// <summary>
        /// The file-client.
        /// </summary>
        private ProFileDmsClient.FileService.FileClient _fileClient = null;
        /// <summary>
        /// The link-client.
        /// </summary>
        private ProFileDmsClient.LinkService.LinkClient _linkClient = null;
        /// <summary>
        /// A sync lock for the creation of service-clients.
        /// </summary>
        private object _createClientLock = new object();
        /// <summary>
        /// The authentication ticket. Set by the IAuthentication.Login call. 
        /// Used and required for all further service calls.
        /// </summary>
        private string _ticket = null;

        /// <summary>
        /// Just an information marker for ProFile to identifie the used application.
        /// </summary>
        private string _applicationType = "DMS ClientServices";
        /// <summary>
        /// The optional client application type. Passed with the IAuthentication.Login call.
        /// </summary>
        private string _client = null;

        /// <summary>
        /// Disposes this instance and closes the service connections.
        /// </summary>
        public void Dispose() {
            if (!_disposed) {
                _disposed = true;
                try {
                    if (_authClient != null) {
                        ((IDisposable)_authClient).Dispose();
                    }
                } catch { } finally {
                    _authClient = null;
                }
                try {
                    if (_fileClient != null) {
                        ((IDisposable)_fileClient).Dispose();
                    }
                } catch { } finally {
                    _fileClient = null;
                }
                try {
                    if (_docClient != null) {
                        ((IDisposable)_docClient).Dispose();
                    }
                } catch { } finally {
                    _docClient = null;
                }
                try {
                    if (_linkClient != null) {
                        ((IDisposable)_linkClient).Dispose();
                    }
                } catch { } finally {
                    _linkClient = null;
                }
            }
        }
        
        /// <summary>
        /// This method should handle all exceptions, if they should be traced and re-thrown to the caller.
        /// </summary>
		/// <param name="method">The request method name. Use nameof(classname.methodcall) for it.</param>
        /// <param name="serviceUrl">The address of the service that was called.</param>
        /// <param name="ex">The exception to be handled.</param>
        private Exception _HandleException(string method, string serviceUrl, Exception ex) {
            Trace.TraceError($"draderex.ProfileDmsClient: {method} failed on service '{serviceUrl}':\r\n{ex.ToString()}");
			if(ex is DmsClientAuthenticationException) {
				return new DmsClientAuthenticationException(method, serviceUrl, ex);
			}
			if(ex is DmsClientOperationException) {
				return new DmsClientOperationException(method, serviceUrl, ex);
			}
            if (ex is FaultException<ProFileDmsClient.AuthenticationService.AuthenticationFault> 
                || ex is FaultException<ProFileDmsClient.DocumentService.AuthenticationFault>
                || ex is FaultException<ProFileDmsClient.FileService.AuthenticationFault>
                || ex is FaultException<ProFileDmsClient.LinkService.AuthenticationFault>
                ) {
                return new DmsClientAuthenticationException(method, serviceUrl, ex);
            }
            return new DmsClientOperationException(method, serviceUrl, ex);
        }
        
		/// <summary>
		/// Asserts that this object instance is not disposed.
		/// </summary>
		private void _AssertDisposed() {
			if(_disposed) {
				throw new ObjectDisposedException(null);
			}
		}

        private static void _TraceError(string message) {
            Trace.TraceError($"draderex.ProfileDmsClient: {message}");
        }

        /// <summary>
        /// The absolute endpoint address of the authentication service.
        /// </summary>
        public string AuthenticationServiceAddress {
            get;
            set;
        }
        /// <summary>
        /// Returns the AuthenticationClient instance, creating a new one with the currently used parameters if required.
        /// </summary>
        /// <returns>The AuthenticationClient instance.</returns>
        private ProFileDmsClient.AuthenticationService.AuthenticationClient _GetAuthenticationClient(bool forceCreate = false) {
            lock (_createClientLock) {
                if (_authClient == null || forceCreate
                    || _authClient.InnerChannel.State == CommunicationState.Faulted
                    || _authClient.InnerChannel.State == CommunicationState.Closed
                    || _authClient.InnerChannel.State == CommunicationState.Closing) {
                    try {
                        if(_authClient != null) ((IDisposable)_authClient).Dispose();
                    } catch { }
                    if (string.IsNullOrEmpty(AuthenticationServiceAddress)) {
                        throw new InvalidOperationException("AuthenticationServiceAddress not set.");
                    }
                    _authClient = new draderex.ProFileDmsClient.AuthenticationService.AuthenticationClient(_NetTcpBindingAuth, new EndpointAddress(AuthenticationServiceAddress));
                }
            }
            return _authClient;
        }

        /// <summary>
        /// Authenticates the client with the given user and password.
        /// </summary>
        /// <param name="user">The user name.</param>
        /// <param name="password">The password.</param>
        void IAuthentication.Login(string user, string password) {
            ((IAuthentication)this).Login(user, password, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
        }
        /// <summary>
        /// Authenticates the client with the given user and password. The client will use the given language for the responses.
        /// </summary>
        /// <param name="user">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="language">The language the client wants to use.</param>
        void IAuthentication.Login(string user, string password, string language) {
			_AssertDisposed();
            try {
                var authClient = _GetAuthenticationClient(false);
                try {
                    _ticket = authClient.Login(user, password, language, _applicationType, _client);
                } catch (CommunicationException) { // in case the communication between client and server was broken, just re-create the client and try again
                    authClient = _GetAuthenticationClient(true);
                    _ticket = authClient.Login(user, password, language, _applicationType, _client);
                }
                _loggedIn = true;
                _user = user;
                _password = password;
                _language = language;
            } catch (Exception ex) {
                throw _HandleException("IAuthentication.Login", AuthenticationServiceAddress, ex);
            }
        }

        /// <summary>
        /// Logs the client in with the user the application is running with. 
        /// </summary>
        void IAuthentication.LoginAsTrusted() {
            ((IAuthentication)this).LoginAsTrusted(System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
        }
        /// <summary>
        /// Logs the client in with the user the application is running with. The client will use the given language for the responses.
        /// </summary>
        /// <param name="language">The language the client wants to use.</param>
        void IAuthentication.LoginAsTrusted(string language) {
			_AssertDisposed();
            try {
                var authClient = _GetAuthenticationClient(false);
                try {
                    _ticket = authClient.LoginAsTrusted(language, _applicationType, _client);
                } catch (CommunicationException) { // in case the communication between client and server was broken, just re-create the client and try again
                    authClient = _GetAuthenticationClient(true);
                    _ticket = authClient.LoginAsTrusted(language, _applicationType, _client);
                }
                _loggedIn = true;
                _user = null;
                _password = null;
                _language = language;
            } catch (Exception ex) {
                throw _HandleException("IAuthentication.LoginAsTrusted", AuthenticationServiceAddress, ex);
            }
        }

        /// <summary>
        /// Logs the client out. After logging out, the client instance cannot be used anymore to make requests. Login has to be called first.
        /// Should be called when the clients login-time to the service is over. (See the user interface of ProFile! DMS, for limiting the time an user can stay logged in.) 
        /// </summary>
        void IAuthentication.Logout() {
			_AssertDisposed();
			if(_loggedIn) {
				try {
					var authClient = _GetAuthenticationClient(false);
					try {
						authClient.Logout(_ticket);
					} catch (CommunicationException) { // in case the communication between client and server was broken, just re-create the client and try again
						authClient = _GetAuthenticationClient(true);
						authClient.Logout(_ticket);
					}
				} catch (Exception ex) {
					throw _HandleException("IAuthentication.Logout", AuthenticationServiceAddress, ex);
				}
			}
            _loggedIn = false;
            _user = null;
            _password = null;
            _language = null;
            _ticket = null;
        }

        /// <summary>
        /// Checks if the service is still reachable.
        /// </summary>
        /// <returns>'OK'</returns>
        string IAuthentication.Ping() {
			_AssertDisposed();
            try {
                var authClient = _GetAuthenticationClient(false);
                try {
                    return authClient.Ping();
                } catch (CommunicationException) { // in case the communication between client and server was broken, just re-create the client and try again
                    authClient = _GetAuthenticationClient(false);
                    return authClient.Ping();
                }
            } catch (Exception ex) {
                throw _HandleException("IAuthentication.Ping", AuthenticationServiceAddress, ex);
            }
		}

        private void _RefreshTicket() {
            if(!_loggedIn) {
                throw new InvalidOperationException("Cannot refresh ticket: Client is not logged in. IAuthentication.Login or IAuthentication.LoginAsTrusted have to be called first.");
            }
            // Auto log in again to refresh ticket!
            if(_user != null) {
                ((IAuthentication)this).Login(_user, _password, _language);
            } else {
                ((IAuthentication)this).LoginAsTrusted(_language);
            }
        }

        private void _AssertLogin() {
            if(!_loggedIn) {
                throw new InvalidOperationException("Cannot process operation: Client is not logged in. IAuthentication.Login or IAuthentication.LoginAsTrusted have to be called first.");
            }
        }


        /// <summary>
        /// The absolute endpoint address of the document service.
        /// </summary>
        public string DocumentServiceAddress {
            get;
            set;
        }
        /// <summary>
        /// Returns the DocumentClient instance, creating a new one with the currently used parameters if required.
        /// </summary>
        /// <returns>The DocumentClient instance.</returns>
        private ProFileDmsClient.DocumentService.DocumentClient _GetDocumentClient(bool forceCreate = false) {
            lock (_createClientLock) {
                if (_docClient == null || forceCreate
                    || _docClient.InnerChannel.State == CommunicationState.Faulted
                    || _docClient.InnerChannel.State == CommunicationState.Closed
                    || _docClient.InnerChannel.State == CommunicationState.Closing) {
                    try {
                        if (_docClient != null) ((IDisposable)_docClient).Dispose();
                    } catch { }
                    if (string.IsNullOrEmpty(DocumentServiceAddress)) {
                        throw new InvalidOperationException("DocumentServiceAddress not set.");
                    }
                    _docClient = new draderex.ProFileDmsClient.DocumentService.DocumentClient(_NetTcpBinding, new EndpointAddress(DocumentServiceAddress));
                }
                return _docClient;
            }
        }
        /// <summary>
        /// Creates a new Document. This will instantiate a new DocumentID.
        /// </summary>
        /// <param name="documentMetaData">The meta data used to create the document.</param>
        /// <returns>The generated DocumentID.</returns>
        string IDocument.Create(DocumentMetaData documentMetaData) {
			_AssertDisposed();
			_AssertLogin();
            try {
                var client = _GetDocumentClient(false);
                try {
                    return client.Create(_ticket, (draderex.ProFileDmsClient.DocumentService.DocumentMetaData)documentMetaData);
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.DocumentService.AuthenticationFault>)) {
                        client = _GetDocumentClient(true);
                    }
                    _RefreshTicket();
                    return client.Create(_ticket, (draderex.ProFileDmsClient.DocumentService.DocumentMetaData)documentMetaData);
                }
            } catch (Exception ex) {
                throw _HandleException("IDocument.Create", DocumentServiceAddress, ex);
            }
        }
        /// <summary>
        /// Saves the Documents-Meta-Data.
        /// </summary>
        /// <param name="documentMetaData">The meta data of the document that should be saved.</param>
        void IDocument.Save(DocumentMetaData documentMetaData) {
			_AssertDisposed();
			_AssertLogin();
            try {
                var client = _GetDocumentClient(false);
                try {
                    client.Save(_ticket, (draderex.ProFileDmsClient.DocumentService.DocumentMetaData)documentMetaData);
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.DocumentService.AuthenticationFault>)) {
                        client = _GetDocumentClient(true);
                    }
                    _RefreshTicket();
                    client.Save(_ticket, (draderex.ProFileDmsClient.DocumentService.DocumentMetaData)documentMetaData);
                }
            } catch (Exception ex) {
                throw _HandleException("IDocument.Save", DocumentServiceAddress, ex);
            }
        }
        /// <summary>
        /// Gets the DocumentMetaData for a given document.
        /// </summary>
        /// <param name="documentID">The document the meta data should be returned about.</param>
        /// <returns>The documents meta data.</returns>
        DocumentMetaData IDocument.GetMetaData(string documentID) {
			_AssertDisposed();
			_AssertLogin();
			var md = ((IDocument)this).GetMetaData(new string[]{ documentID });
			if(md != null && md.Length > 0) {
				return md[0];
			}
			return null;
		}
        /// <summary>
        /// Gets the DocumentMetaData for a given list of documents.
        /// </summary>
        /// <param name="documentIDs">The documents the meta data should be returned about.</param>
        /// <returns>The documents meta data.</returns>
        DocumentMetaData[] IDocument.GetMetaData(string[] documentIDs) {
            _AssertDisposed();
            _AssertLogin();
            try {
                var client = _GetDocumentClient(false);
                try {
                    return client.GetMetaData(_ticket, documentIDs).Select(md => new DocumentMetaData(md)).ToArray();
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.DocumentService.AuthenticationFault>)) {
                        client = _GetDocumentClient(true);
                    }
                    _RefreshTicket();
                    return client.GetMetaData(_ticket, documentIDs).Select(md => new DocumentMetaData(md)).ToArray();
                }
            } catch (Exception ex) {
                throw _HandleException("IDocument.GetMetaData", DocumentServiceAddress, ex);
            }
        }
        
        /// <summary>
        /// Gets a field list, containing the potentially searchable fields (metadata parameters).
        /// </summary>
        /// <param name="documentType">The type of the document (search criteria).</param>
        /// <returns>The list of searchable fields.</returns>
        Field[] IDocument.GetQueryTemplate(string documentType) {
			_AssertDisposed();
			_AssertLogin();
			try {
                var client = _GetDocumentClient(false);
                try {
                    return client.GetQueryTemplate(_ticket, documentType).Select(f => new Field(f)).ToArray();
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.DocumentService.AuthenticationFault>)) {
                        client = _GetDocumentClient(true);
                    }
                    _RefreshTicket();
                    return client.GetQueryTemplate(_ticket, documentType).Select(f => new Field(f)).ToArray();
                }
            } catch (Exception ex) {
                throw _HandleException("IDocument.GetQueryTemplate", DocumentServiceAddress, ex);
            }
        }
        /// <summary>
        /// Gets a field list, containing the creation parameters (the minimum amount of metadata for a successful creation).
        /// </summary>
        /// <param name="documentType">The type of the document to be created.</param>
        /// <returns>The list of required fields for creation.</returns>
        Field[] IDocument.GetCreationTemplate(string documentType) {
			_AssertDisposed();
			_AssertLogin();
			try {
                var client = _GetDocumentClient(false);
                try {
                    return client.GetCreationTemplate(_ticket, documentType).Select(f => new Field(f)).ToArray();
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.DocumentService.AuthenticationFault>)) {
                        client = _GetDocumentClient(true);
                    }
                    _RefreshTicket();
                    return client.GetCreationTemplate(_ticket, documentType).Select(f => new Field(f)).ToArray();
                }
            } catch (Exception ex) {
                throw _HandleException("IDocument.GetCreationTemplate", DocumentServiceAddress, ex);
            }
        }
        /// <summary>
        /// Returns all the supported document types.
        /// </summary>
        /// <returns>A list of available document types.</returns>
        string[] IDocument.GetDocumentTypes() {
			_AssertDisposed();
			_AssertLogin();
			try {
                var client = _GetDocumentClient(false);
                try {
                    return client.GetDocumentTypes(_ticket);
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.DocumentService.AuthenticationFault>)) {
                        client = _GetDocumentClient(true);
                    }
                    _RefreshTicket();
                    return client.GetDocumentTypes(_ticket);
                }
            } catch (Exception ex) {
                throw _HandleException("IDocument.GetDocumentTypes", DocumentServiceAddress, ex);
            }
        }
        /// <summary>
        /// Searches for documents, which match the given query criteria.
        /// </summary>
        /// <param name="queryCriteria">The fields to check documents against.</param>
        /// <returns>The list of matching DocumentIDs.</returns>
        string[] IDocument.Search(Field[] queryCriteria) {
			_AssertDisposed();
			_AssertLogin();
			try {
                var client = _GetDocumentClient(false);
                try {
                    return client.Search(_ticket, queryCriteria.Select(qc => (draderex.ProFileDmsClient.DocumentService.Field)qc).ToArray());
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.DocumentService.AuthenticationFault>)) {
                        client = _GetDocumentClient(true);
                    }
                    _RefreshTicket();
                    return client.Search(_ticket, queryCriteria.Select(qc => (draderex.ProFileDmsClient.DocumentService.Field)qc).ToArray());
                }
            } catch (Exception ex) {
                throw _HandleException("IDocument.Search", DocumentServiceAddress, ex);
            }
        }
        /// <summary>
        /// Searches for documents, which match the given query criteria. The search can be filtered, using the onlyReleased and depth parameters.
        /// </summary>
        /// <param name="queryCriteria">The fields to check documents against.</param>
        /// <param name="onlyReleased">Value indicating whether to search in the released ("Live") or all working versions.</param>
        /// <param name="depth">Defines the search structure depth ("Position in tree"). Using depth = 0 will search all levels.</param>
        /// <returns>The list of matching DocumentIDs.</returns>
        string[] IDocument.FilteredSearch(Field[] queryCriteria, bool onlyReleased, int depth) {
			_AssertDisposed();
			_AssertLogin();
			try {
                var client = _GetDocumentClient(false);
                try {
                    return client.FilteredSearch(_ticket, queryCriteria.Select(qc => (draderex.ProFileDmsClient.DocumentService.Field)qc).ToArray(), onlyReleased, depth);
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.DocumentService.AuthenticationFault>)) {
                        client = _GetDocumentClient(true);
                    }
                    _RefreshTicket();
                    return client.FilteredSearch(_ticket, queryCriteria.Select(qc => (draderex.ProFileDmsClient.DocumentService.Field)qc).ToArray(), onlyReleased, depth);
                }
            } catch (Exception ex) {
                throw _HandleException("IDocument.FilteredSearch", DocumentServiceAddress, ex);
            }
        }

        /// <summary>
        /// Locks the given list of documents.
        /// </summary>
        /// <param name="documentIDs">The list of documents should be locked.</param>
        void IDocument.Lock(params string[] documentIDs) {
			_AssertDisposed();
			_AssertLogin();
			try {
                var client = _GetDocumentClient(false);
                try {
                    client.Lock(_ticket, documentIDs);
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.DocumentService.AuthenticationFault>)) {
                        client = _GetDocumentClient(true);
                    }
                    _RefreshTicket();
                    client.Lock(_ticket, documentIDs);
                }
            } catch (Exception ex) {
                throw _HandleException("IDocument.Lock", DocumentServiceAddress, ex);
            }
        }
        /// <summary>
        /// Unlocks the given list of documents.
        /// </summary>
        /// <param name="documentIDs">The list of documents should be unlocked.</param>
        void IDocument.Unlock(params string[] documentIDs) {
			_AssertDisposed();
			_AssertLogin();
			try {
                var client = _GetDocumentClient(false);
                try {
                    client.Unlock(_ticket, documentIDs);
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.DocumentService.AuthenticationFault>)) {
                        client = _GetDocumentClient(true);
                    }
                    _RefreshTicket();
                    client.Unlock(_ticket, documentIDs);
                }
            } catch (Exception ex) {
                throw _HandleException("IDocument.Unlock", DocumentServiceAddress, ex);
            }
        }
        /// <summary>
        /// Checks whether the given document is locked.
        /// </summary>
        /// <param name="documentID">The document to check lock state for.</param>
        /// <returns>The lock info for the document.</returns>
        LockInfo IDocument.IsLocked(string documentID) {
			_AssertDisposed();
			_AssertLogin();
			var li = ((IDocument)this).IsLocked(new string[] { documentID });
			if(li != null && li.Length > 0) {
				return li[0];
			}
			return LockInfo.NotLocked;
		}
        /// <summary>
        /// Checks whether the given list of documents are locked.
        /// </summary>
        /// <param name="documentIDs">The documents to check lock state for.</param>
        /// <returns>The equivalent lock info for the documents.</returns>
        LockInfo[] IDocument.IsLocked(string[] documentIDs) {
            _AssertDisposed();
            _AssertLogin();
            try {
                var client = _GetDocumentClient(false);
                try {
                    return client.IsLocked(_ticket, documentIDs).Select(li => (LockInfo)Enum.Parse(typeof(LockInfo), li.ToString(), true)).ToArray();
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.DocumentService.AuthenticationFault>)) {
                        client = _GetDocumentClient(true);
                    }
                    _RefreshTicket();
                    return client.IsLocked(_ticket, documentIDs).Select(li => (LockInfo)Enum.Parse(typeof(LockInfo), li.ToString(), true)).ToArray();
                }
            } catch (Exception ex) {
                throw _HandleException("IDocument.IsLocked", DocumentServiceAddress, ex);
            }
        }

        /// <summary>
        /// Checks if the service is still reachable.
        /// </summary>
        /// <returns>'OK'</returns>
        string IDocument.Ping() {
			_AssertDisposed();
			try {
                var client = _GetDocumentClient(false);
                try {
                    return client.Ping();
                } catch (CommunicationException) { // in case the communication between client and server was broken, just re-create the client and try again
                    client = _GetDocumentClient(true);
                    return client.Ping();
                }
            } catch (Exception ex) {
                throw _HandleException("IDocument.Ping", DocumentServiceAddress, ex);
            }
        }
        
        /// <summary>
        /// The absolute endpoint address of the file service.
        /// </summary>
        public string FileServiceAddress {
            get;
            set;
        }

        /// <summary>
        /// Returns the FileClient instance, creating a new one with the currently used parameters if required.
        /// </summary>
        /// <returns>The FileClient instance.</returns>
        private ProFileDmsClient.FileService.FileClient _GetFileClient(bool forceCreate = false) {
            lock (_createClientLock) {
                if (_fileClient == null || forceCreate
                    || _fileClient.InnerChannel.State == CommunicationState.Faulted
                    || _fileClient.InnerChannel.State == CommunicationState.Closed
                    || _fileClient.InnerChannel.State == CommunicationState.Closing) {
                    try {
                        if (_fileClient != null) ((IDisposable)_fileClient).Dispose();
                    } catch { }
                    if (string.IsNullOrEmpty(FileServiceAddress)) {
                        throw new InvalidOperationException("FileServiceAddress not set.");
                    }
                    _fileClient = new draderex.ProFileDmsClient.FileService.FileClient(_NetTcpBindingStream, new EndpointAddress(FileServiceAddress));
                }
                return _fileClient;
            }
        }
        /// <summary>
        /// Checks in a document to the server.
        /// </summary>
        /// <param name="newVersion">The check in mode.</param>
        /// <param name="documentID">The document ID.</param>
        /// <param name="filename">The document's file name.</param>
        /// <param name="stream">The data as stream.</param>
        /// <returns>The document ID.</returns>
        string IFile.CheckInDocument(bool newVersion, string documentID, string filename, Stream stream) {
			_AssertDisposed();
			_AssertLogin();
			try {
                var client = _GetFileClient(false);
                var retDocID = documentID;
                try {
                    client.CheckInDocument((draderex.ProFileDmsClient.FileService.CheckInMode)(newVersion ? 0 : 1), ref documentID, filename, _ticket, stream);
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.FileService.AuthenticationFault>)) {
                        client = _GetFileClient(true);
                    }
                    _RefreshTicket();
                    stream.Position = 0; // the failed call has read the stream
                    client.CheckInDocument((draderex.ProFileDmsClient.FileService.CheckInMode)(newVersion ? 0 : 1), ref documentID, filename, _ticket, stream);
                }
                return documentID;
            } catch (Exception ex) {
                throw _HandleException("IFile.CheckInDocument", FileServiceAddress, ex);
            }
        }
        /// <summary>
        /// Checks out a document from the server.
        /// </summary>
        /// <param name="documentID">The document ID.</param>
        /// <returns>The document as a stream. Be sure to close(!) the stream.</returns>
        Stream IFile.CheckOutDocument(string documentID) {
			_AssertDisposed();
			_AssertLogin();
			try {
                var client = _GetFileClient(false);
                try {
                    return client.CheckOutDocument(_ticket, documentID);
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.FileService.AuthenticationFault>)) {
                        client = _GetFileClient(true);
                    }
                    _RefreshTicket();
                    return client.CheckOutDocument(_ticket, documentID);
                }
            } catch (Exception ex) {
                throw _HandleException("IFile.CheckOutDocument", FileServiceAddress, ex);
            }
        }
        /// <summary>
        /// Gets the meta data for a document (determines the document size, name, thumbnail preview and used hash algorithm).
        /// </summary>
        /// <param name="documentID">The document.</param>
        /// <returns>Document meta data.</returns>
        FileMetaData IFile.GetMetaData(string documentID) {
			_AssertDisposed();
			_AssertLogin();
			try {
                var client = _GetFileClient(false);
                try {
                    return new FileMetaData(client.GetMetaData(_ticket, documentID));
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.FileService.AuthenticationFault>)) {
                        client = _GetFileClient(true);
                    }
                    _RefreshTicket();
                    return new FileMetaData(client.GetMetaData(_ticket, documentID));
                }
            } catch (Exception ex) {
                throw _HandleException("IFile.GetMetaData", FileServiceAddress, ex);
            }
        }
        /// <summary>
        /// Generates the PDF preview for a document and returns it (does not download it).
        /// </summary>
        /// <param name="documentID">The document.</param>
        /// <returns>The PDF preview as stream. Be sure to close(!) the stream.</returns>
        Stream IFile.RetrieveDocument(string documentID) {
			_AssertDisposed();
			_AssertLogin();
			try {
                var client = _GetFileClient(false);
                try {
                    return client.RetrieveDocument(_ticket, documentID);
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.FileService.AuthenticationFault>)) {
                        client = _GetFileClient(true);
                    }
                    _RefreshTicket();
                    return client.RetrieveDocument(_ticket, documentID);
                }
            } catch (Exception ex) {
                throw _HandleException("IFile.RetrieveDocument", FileServiceAddress, ex);
            }
        }
        /// <summary>
        /// Gets a document's preview as dismantled byte array with all the meta data and thumbnail.
        /// </summary>
        /// <param name="documentID">Document Reference.</param>
        /// <returns>Preview byte array with meta data.</returns>
        DocumentPreview IFile.GetDocumentPreview(string documentID) {
			_AssertDisposed();
			_AssertLogin();
			var os = ((IFile)this).GetDocumentPreview(new string[] { documentID });
			if(os != null && os.Length > 0) {
				return os[0];
			}
			return null;
		}
        /// <summary>
        /// Gets a document's preview as dismantled byte array with all the meta data and thumbnail.
        /// </summary>
        /// <param name="documentIDs">Document List.</param>
        /// <returns>Preview byte arrays with meta data.</returns>
        DocumentPreview[] IFile.GetDocumentPreview(string[] documentIDs) {
            _AssertDisposed();
            _AssertLogin();
            try {
                var client = _GetFileClient(false);
                try {
                    return client.GetDocumentPreview(_ticket, documentIDs).Select(dp => new DocumentPreview(dp)).ToArray();
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.FileService.AuthenticationFault>)) {
                        client = _GetFileClient(true);
                    }
                    _RefreshTicket();
                    return client.GetDocumentPreview(_ticket, documentIDs).Select(dp => new DocumentPreview(dp)).ToArray();
                }
            } catch (Exception ex) {
                throw _HandleException("IFile.GetDocumentPreview", FileServiceAddress, ex);
            }
        }

        /// <summary>
        /// Checks if the service is still reachable.
        /// </summary>
        /// <returns>'OK'</returns>
        string IFile.Ping() {
			_AssertDisposed();
			try {
                var client = _GetFileClient(false);
                try {
                    return client.Ping();
                } catch (CommunicationException) { // in case the communication between client and server was broken, just re-create the client and try again
                    client = _GetFileClient(true);
                    return client.Ping();
                }
            } catch (Exception ex) {
                throw _HandleException("IFile.Ping", FileServiceAddress, ex);
            }
        }
        
        /// <summary>
        /// The absolute endpoint address of the link service.
        /// </summary>
        public string LinkServiceAddress {
            get;
            set;
        }

        /// <summary>
        /// Returns the LinkClient instance, creating a new one with the currently used parameters if required.
        /// </summary>
        /// <returns>The LinkClient instance.</returns>
        private ProFileDmsClient.LinkService.LinkClient _GetLinkClient(bool forceCreate = false) {
            lock (_createClientLock) {
                if (_linkClient == null || forceCreate
                    || _linkClient.InnerChannel.State == CommunicationState.Faulted
                    || _linkClient.InnerChannel.State == CommunicationState.Closed
                    || _linkClient.InnerChannel.State == CommunicationState.Closing) {
                    try {
                        if(_linkClient != null) ((IDisposable)_linkClient).Dispose();
                    } catch { }
                    if(string.IsNullOrEmpty(LinkServiceAddress)) {
                        throw new InvalidOperationException("LinkServiceAddress not set.");
                    }
                    _linkClient = new draderex.ProFileDmsClient.LinkService.LinkClient(_NetTcpBinding, new EndpointAddress(LinkServiceAddress));
                }
                return _linkClient;
            }
        }

        /// <summary>
        /// Deletes a link to an ERP object.
        /// </summary>
        /// <param name="documentID">The document.</param>
        /// <param name="objectID">The product structure version number.</param>
        void ILink.LinkDelete(string documentID, string objectID) {
			_AssertDisposed();
			_AssertLogin();
			try {
                var client = _GetLinkClient(false);
                try {
                    client.LinkDelete(_ticket, documentID, objectID);
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.LinkService.AuthenticationFault>)) {
                        client = _GetLinkClient(true);
                    }
                    _RefreshTicket();
                    client.LinkDelete(_ticket, documentID, objectID);
                }
            } catch (Exception ex) {
                throw _HandleException("ILink.LinkDelete", LinkServiceAddress, ex);
            }
        }
        /// <summary>
        /// Establishes a link to an ERP object.
        /// </summary>
        /// <param name="documentID">The document.</param>
        /// <param name="objectID">The product structure version number.</param>
        void ILink.LinkCreate(string documentID, string objectID) {
			_AssertDisposed();
			_AssertLogin();
			try {
                var client = _GetLinkClient(false);
                try {
                    client.LinkCreate(_ticket, documentID, objectID);
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.LinkService.AuthenticationFault>)) {
                        client = _GetLinkClient(true);
                    }
                    _RefreshTicket();
                    client.LinkCreate(_ticket, documentID, objectID);
                }
            } catch (Exception ex) {
                throw _HandleException("ILink.LinkCreate", LinkServiceAddress, ex);
            }
        }
        /// <summary>
        /// Creates a link structure, beginning at the object itself("0"), with a given depth.
        /// </summary>
        /// <param name="objectID">The generated dictionary key value of the dictionary.</param>
        /// <param name="linkTypes">The search criteria for determining "suitable" types.</param>
        /// <param name="direction">Sets the direction.</param>
        /// <param name="depth">The search depth.</param>
        /// <returns>The metadatas of the founded objekts.</returns>
        LinkMetaData[] ILink.GetObjectStructure(string objectID, LinkType linkTypes, SearchDirection direction, int depth) {
			_AssertDisposed();
			_AssertLogin();
			try {
                var client = _GetLinkClient(false);
                try {
                    return client.GetObjectStructure(_ticket, objectID, (draderex.ProFileDmsClient.LinkService.LinkType)Enum.Parse(typeof(draderex.ProFileDmsClient.LinkService.LinkType), linkTypes.ToString(), true), (draderex.ProFileDmsClient.LinkService.SearchDirection)Enum.Parse(typeof(draderex.ProFileDmsClient.LinkService.SearchDirection), direction.ToString(), true), depth).Select(md => new LinkMetaData(md)).ToArray();
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.LinkService.AuthenticationFault>)) {
                        client = _GetLinkClient(true);
                    }
                    _RefreshTicket();
                    return client.GetObjectStructure(_ticket, objectID, (draderex.ProFileDmsClient.LinkService.LinkType)Enum.Parse(typeof(draderex.ProFileDmsClient.LinkService.LinkType), linkTypes.ToString(), true), (draderex.ProFileDmsClient.LinkService.SearchDirection)Enum.Parse(typeof(draderex.ProFileDmsClient.LinkService.SearchDirection), direction.ToString(), true), depth).Select(md => new LinkMetaData(md)).ToArray();
                }
            } catch (Exception ex) {
                throw _HandleException("ILink.GetObjectStructure", LinkServiceAddress, ex);
            }
        }
        /// <summary>
        /// Creates a link structure, beginning at the object itself("0"), with a given depth.
        /// </summary>
        /// <param name="objectType">The search criteria for determining "suitable" types.</param>
        /// <param name="keyFields">A list of key field to determine the profile object. For products at least the product key and generation index has to be given as key field.</param>
        /// <returns>The generated dictionary key value of the dictionary.</returns>
        string ILink.GetProfileIDFromKeyField(ProfileObjectType objectType, KeyField[] keyFields) {
			_AssertDisposed();
			_AssertLogin();
			try {
                var client = _GetLinkClient(false);
                try {
                    return client.GetProfileIDFromKeyField(_ticket, (draderex.ProFileDmsClient.LinkService.ProfileObjectType)Enum.Parse(typeof(draderex.ProFileDmsClient.LinkService.ProfileObjectType), objectType.ToString(), true), keyFields.Select(kf => (draderex.ProFileDmsClient.LinkService.KeyField)kf).ToArray());
                } catch (CommunicationException ex) { // in case the communication between client and server was broken, just re-create the client and try again
                    if(!(ex is FaultException<draderex.ProFileDmsClient.LinkService.AuthenticationFault>)) {
                        client = _GetLinkClient(true);
                    }
                    _RefreshTicket();
                    return client.GetProfileIDFromKeyField(_ticket, (draderex.ProFileDmsClient.LinkService.ProfileObjectType)Enum.Parse(typeof(draderex.ProFileDmsClient.LinkService.ProfileObjectType), objectType.ToString(), true), keyFields.Select(kf => (draderex.ProFileDmsClient.LinkService.KeyField)kf).ToArray());
                }
            } catch (Exception ex) {
                throw _HandleException("ILink.GetProfileIDFromKeyField", LinkServiceAddress, ex);
            }
        }

        /// <summary>
        /// Checks if the service is still reachable.
        /// </summary>
        /// <returns>'OK'</returns>
        string ILink.Ping() {
			_AssertDisposed();
			try {
                var client = _GetLinkClient(false);
                try {
                    return client.Ping();
                } catch (CommunicationException) { // in case the communication between client and server was broken, just re-create the client and try again
                    client = _GetLinkClient(true);
                    return client.Ping();
                }
            } catch (Exception ex) {
                throw _HandleException("ILink.Ping", LinkServiceAddress, ex);
            }
        }
    }
}
