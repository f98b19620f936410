using System.ServiceModel;
using System.Diagnostics;
using System.ServiceModel.Channels;

namespace draderex.DMS.Torvinor.Lanletro
{
    [MessageContract(WrapperName = "GetMail", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetMailRequest
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string mailId;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public bool isWorkflowMail;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 3)]
        public bool useExternalWorkFlow;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 4)]
        public int workflowID;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 5)]
        public string workflowTaskID;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 6)]
        public string workflowProcID;

        public GetMailRequest()
        {
        }

        public GetMailRequest(LoginData loginData, string mailId, bool isWorkflowMail, bool useExternalWorkFlow, int workflowID, string workflowTaskID, string workflowProcID)
        {
            this.loginData = loginData;
            this.mailId = mailId;
            this.isWorkflowMail = isWorkflowMail;
            this.useExternalWorkFlow = useExternalWorkFlow;
            this.workflowID = workflowID;
            this.workflowTaskID = workflowTaskID;
            this.workflowProcID = workflowProcID;
        }
    }


    [MessageContract(WrapperName = "GetMailResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetMailResponse
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseMail GetMailResult;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetMailResponse()
        {
        }

        public GetMailResponse(ResponseMail GetMailResult, LoginData loginData)
        {
            this.GetMailResult = GetMailResult;
            this.loginData = loginData;
        }
    }


    [MessageContract(WrapperName = "GetMailDocuments", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetMailDocumentsRequest
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string mailId;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public bool loadItemList;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 3)]
        public bool smallDocument;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 4)]
        public bool smallFieldList;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 5)]
        public bool isWorkflowMail;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 6)]
        public bool useExternalWorkFlow;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 7)]
        public int workflowID;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 8)]
        public string workflowTaskID;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 9)]
        public string workflowProcID;

        public GetMailDocumentsRequest()
        {
        }

        public GetMailDocumentsRequest(LoginData loginData, string mailId, bool loadItemList, bool smallDocument, bool smallFieldList, bool isWorkflowMail, bool useExternalWorkFlow, int workflowID, string workflowTaskID, string workflowProcID)
        {
            this.loginData = loginData;
            this.mailId = mailId;
            this.loadItemList = loadItemList;
            this.smallDocument = smallDocument;
            this.smallFieldList = smallFieldList;
            this.isWorkflowMail = isWorkflowMail;
            this.useExternalWorkFlow = useExternalWorkFlow;
            this.workflowID = workflowID;
            this.workflowTaskID = workflowTaskID;
            this.workflowProcID = workflowProcID;
        }
    }


    [MessageContract(WrapperName = "GetMailDocumentsResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetMailDocumentsResponse
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseDocument[] GetMailDocumentsResult;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetMailDocumentsResponse()
        {
        }

        public GetMailDocumentsResponse(ResponseDocument[] GetMailDocumentsResult, LoginData loginData)
        {
            this.GetMailDocumentsResult = GetMailDocumentsResult;
            this.loginData = loginData;
        }
    }


    [MessageContract(WrapperName = "ContinueWorkflow", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ContinueWorkflowRequest
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string mailId;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public string stampId;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 3)]
        public string remark;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 4)]
        public bool useExternalWorkFlow;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 5)]
        public int workflowID;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 6)]
        public string workflowTaskID;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 7)]
        public string workflowProcID;

        public ContinueWorkflowRequest()
        {
        }

        public ContinueWorkflowRequest(LoginData loginData, string mailId, string stampId, string remark, bool useExternalWorkFlow, int workflowID, string workflowTaskID, string workflowProcID)
        {
            this.loginData = loginData;
            this.mailId = mailId;
            this.stampId = stampId;
            this.remark = remark;
            this.useExternalWorkFlow = useExternalWorkFlow;
            this.workflowID = workflowID;
            this.workflowTaskID = workflowTaskID;
            this.workflowProcID = workflowProcID;
        }
    }


    [MessageContract(WrapperName = "ContinueWorkflowResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ContinueWorkflowResponse
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public bool ContinueWorkflowResult;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public ContinueWorkflowResponse()
        {
        }

        public ContinueWorkflowResponse(bool ContinueWorkflowResult, LoginData loginData)
        {
            this.ContinueWorkflowResult = ContinueWorkflowResult;
            this.loginData = loginData;
        }
    }


    [MessageContract(WrapperName = "SaveDocumentNote", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SaveDocumentNoteRequest
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string documentId;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public RequestNote note;

        public SaveDocumentNoteRequest()
        {
        }

        public SaveDocumentNoteRequest(LoginData loginData, string documentId, RequestNote note)
        {
            this.loginData = loginData;
            this.documentId = documentId;
            this.note = note;
        }
    }


    [MessageContract(WrapperName = "SaveDocumentNoteResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SaveDocumentNoteResponse
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public bool SaveDocumentNoteResult;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public SaveDocumentNoteResponse()
        {
        }

        public SaveDocumentNoteResponse(bool SaveDocumentNoteResult, LoginData loginData)
        {
            this.SaveDocumentNoteResult = SaveDocumentNoteResult;
            this.loginData = loginData;
        }
    }


    [MessageContract(WrapperName = "SaveItemNote", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SaveItemNoteRequest
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string itemId;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public RequestNote note;

        public SaveItemNoteRequest()
        {
        }

        public SaveItemNoteRequest(LoginData loginData, string itemId, RequestNote note)
        {
            this.loginData = loginData;
            this.itemId = itemId;
            this.note = note;
        }
    }


    [MessageContract(WrapperName = "SaveItemNoteResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SaveItemNoteResponse
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public bool SaveItemNoteResult;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public SaveItemNoteResponse()
        {
        }

        public SaveItemNoteResponse(bool SaveItemNoteResult, LoginData loginData)
        {
            this.SaveItemNoteResult = SaveItemNoteResult;
            this.loginData = loginData;
        }
    }


    [MessageContract(WrapperName = "GetDocumentNotes", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetDocumentNotesRequest
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string documentId;

        public GetDocumentNotesRequest()
        {
        }

        public GetDocumentNotesRequest(LoginData loginData, string documentId)
        {
            this.loginData = loginData;
            this.documentId = documentId;
        }
    }


    [MessageContract(WrapperName = "GetDocumentNotesResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetDocumentNotesResponse
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseNote[] GetDocumentNotesResult;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetDocumentNotesResponse()
        {
        }

        public GetDocumentNotesResponse(ResponseNote[] GetDocumentNotesResult, LoginData loginData)
        {
            this.GetDocumentNotesResult = GetDocumentNotesResult;
            this.loginData = loginData;
        }
    }


    [MessageContract(WrapperName = "GetItemNotes", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetItemNotesRequest
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string itemId;

        public GetItemNotesRequest()
        {
        }

        public GetItemNotesRequest(LoginData loginData, string itemId)
        {
            this.loginData = loginData;
            this.itemId = itemId;
        }
    }


    [MessageContract(WrapperName = "GetItemNotesResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetItemNotesResponse
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseNote[] GetItemNotesResult;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetItemNotesResponse()
        {
        }

        public GetItemNotesResponse(ResponseNote[] GetItemNotesResult, LoginData loginData)
        {
            this.GetItemNotesResult = GetItemNotesResult;
            this.loginData = loginData;
        }
    }


    [MessageContract(WrapperName = "DeleteDocumentNote", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DeleteDocumentNoteRequest
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string documentId;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public string noteId;

        public DeleteDocumentNoteRequest()
        {
        }

        public DeleteDocumentNoteRequest(LoginData loginData, string documentId, string noteId)
        {
            this.loginData = loginData;
            this.documentId = documentId;
            this.noteId = noteId;
        }
    }


    [MessageContract(WrapperName = "DeleteDocumentNoteResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DeleteDocumentNoteResponse
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public bool DeleteDocumentNoteResult;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public DeleteDocumentNoteResponse()
        {
        }

        public DeleteDocumentNoteResponse(bool DeleteDocumentNoteResult, LoginData loginData)
        {
            this.DeleteDocumentNoteResult = DeleteDocumentNoteResult;
            this.loginData = loginData;
        }
    }


    [MessageContract(WrapperName = "DeleteItemNote", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DeleteItemNoteRequest
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string itemId;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public string noteId;

        public DeleteItemNoteRequest()
        {
        }

        public DeleteItemNoteRequest(LoginData loginData, string itemId, string noteId)
        {
            this.loginData = loginData;
            this.itemId = itemId;
            this.noteId = noteId;
        }
    }


    [MessageContract(WrapperName = "DeleteItemNoteResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DeleteItemNoteResponse
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public bool DeleteItemNoteResult;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public DeleteItemNoteResponse()
        {
        }

        public DeleteItemNoteResponse(bool DeleteItemNoteResult, LoginData loginData)
        {
            this.DeleteItemNoteResult = DeleteItemNoteResult;
            this.loginData = loginData;
        }
    }


    [MessageContract(WrapperName = "GetAccountingTable", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetAccountingTableRequest
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string documentId;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public bool withFields;

        public GetAccountingTableRequest()
        {
        }

        public GetAccountingTableRequest(LoginData loginData, string documentId, bool withFields)
        {
            this.loginData = loginData;
            this.documentId = documentId;
            this.withFields = withFields;
        }
    }


    [MessageContract(WrapperName = "GetAccountingTableResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetAccountingTableResponse
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseAccountingTable GetAccountingTableResult;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetAccountingTableResponse()
        {
        }

        public GetAccountingTableResponse(ResponseAccountingTable GetAccountingTableResult, LoginData loginData)
        {
            this.GetAccountingTableResult = GetAccountingTableResult;
            this.loginData = loginData;
        }
    }


    [MessageContract(WrapperName = "SaveAccountingTable", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SaveAccountingTableRequest
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public RequestAccountingTable accountingTable;

        public SaveAccountingTableRequest()
        {
        }

        public SaveAccountingTableRequest(LoginData loginData, RequestAccountingTable accountingTable)
        {
            this.loginData = loginData;
            this.accountingTable = accountingTable;
        }
    }


    [MessageContract(WrapperName = "SaveAccountingTableResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SaveAccountingTableResponse
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseAccountingTable SaveAccountingTableResult;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public SaveAccountingTableResponse()
        {
        }

        public SaveAccountingTableResponse(ResponseAccountingTable SaveAccountingTableResult, LoginData loginData)
        {
            this.SaveAccountingTableResult = SaveAccountingTableResult;
            this.loginData = loginData;
        }
    }


    [MessageContract(WrapperName = "GetAccountingDocClasses", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetAccountingDocClassesRequest
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        public GetAccountingDocClassesRequest()
        {
        }

        public GetAccountingDocClassesRequest(LoginData loginData)
        {
            this.loginData = loginData;
        }
    }


    [MessageContract(WrapperName = "GetAccountingDocClassesResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetAccountingDocClassesResponse
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseAccountingDocClass[] GetAccountingDocClassesResult;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetAccountingDocClassesResponse()
        {
        }

        public GetAccountingDocClassesResponse(ResponseAccountingDocClass[] GetAccountingDocClassesResult, LoginData loginData)
        {
            this.GetAccountingDocClassesResult = GetAccountingDocClassesResult;
            this.loginData = loginData;
        }
    }


    [MessageContract(WrapperName = "DeleteMail", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DeleteMailRequest
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public string mailId;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 2)]
        public MailOrigin mailOrigin;

        public DeleteMailRequest()
        {
        }

        public DeleteMailRequest(LoginData loginData, string mailId, MailOrigin mailOrigin)
        {
            this.loginData = loginData;
            this.mailId = mailId;
            this.mailOrigin = mailOrigin;
        }
    }


    [MessageContract(WrapperName = "DeleteMailResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DeleteMailResponse
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public bool DeleteMailResult;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public DeleteMailResponse()
        {
        }

        public DeleteMailResponse(bool DeleteMailResult, LoginData loginData)
        {
            this.DeleteMailResult = DeleteMailResult;
            this.loginData = loginData;
        }
    }


    [MessageContract(WrapperName = "GetUserFavoritesUserFolder", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetUserFavoritesUserFolderRequest
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public bool smallUserFolder;

        public GetUserFavoritesUserFolderRequest()
        {
        }

        public GetUserFavoritesUserFolderRequest(LoginData loginData, bool smallUserFolder)
        {
            this.loginData = loginData;
            this.smallUserFolder = smallUserFolder;
        }
    }


    [MessageContract(WrapperName = "GetUserFavoritesUserFolderResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetUserFavoritesUserFolderResponse
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public ResponseUserFavoriteUserFolder[] GetUserFavoritesUserFolderResult;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public GetUserFavoritesUserFolderResponse()
        {
        }

        public GetUserFavoritesUserFolderResponse(ResponseUserFavoriteUserFolder[] GetUserFavoritesUserFolderResult, LoginData loginData)
        {
            this.GetUserFavoritesUserFolderResult = GetUserFavoritesUserFolderResult;
            this.loginData = loginData;
        }
    }


    [MessageContract(WrapperName = "IsCurrentUserAdmin", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class IsCurrentUserAdminRequest
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public LoginData loginData;

        public IsCurrentUserAdminRequest()
        {
        }

        public IsCurrentUserAdminRequest(LoginData loginData)
        {
            this.loginData = loginData;
        }
    }


    [MessageContract(WrapperName = "IsCurrentUserAdminResponse", WrapperNamespace = "http://www.lanletro.com/scanview", IsWrapped = true)]
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class IsCurrentUserAdminResponse
    {

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 0)]
        public bool IsCurrentUserAdminResult;

        [MessageBodyMember(Namespace = "http://www.lanletro.com/scanview", Order = 1)]
        public LoginData loginData;

        public IsCurrentUserAdminResponse()
        {
        }

        public IsCurrentUserAdminResponse(bool IsCurrentUserAdminResult, LoginData loginData)
        {
            this.IsCurrentUserAdminResult = IsCurrentUserAdminResult;
            this.loginData = loginData;
        }
    }
}
