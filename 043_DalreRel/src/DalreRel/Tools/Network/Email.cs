/*
 * Sends e-mail in three ways: through Simple MAPI, through SmtpClient, or through Exchange Web
 * Services SOAP calls. The explicit IEmail and IEmail2 methods check the required arguments and
 * resolve the server address, with UriHelper.BuildSmtpUri for SMTP and new Uri for EWS. They turn
 * an AuthenticationType into a NetworkCredential via CreateCredentials, then hand off to the
 * protected virtual senders. In every address and attachment list, entries are separated by
 * semicolons. Each of the three senders records the process working directory first and puts it
 * back in its finally block if the send changed it. The EWS sender makes three calls in order: it
 * saves a draft, attaches files, then sends, and DispatchExchange2007EWSResponse turns error or
 * warning replies into exceptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Net.Mail;
using System.Net.Mime;
using Win32Mapi;
using Exchange;
using System.Diagnostics;

namespace DalreRel.Tools.Network
{
  /// <summary>
  /// The class is registered for COM with no class interface, so COM clients reach it only through
  /// IEmail and IEmail2.
  /// </summary>
  [Guid("F04C7A3B-90E9-11D2-8A40-00A0C91D1F13")]
  [ProgId("DalreRel.Tools.Network.Email")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  public class Email : IEmail, IEmail2
  {
    // HRESULT_FROM_WIN32(ERROR_CANCELLED)
    private const int HResultOperationCanceled = unchecked((int)0x800704C7);

    #region IEmail implementation

    /// <summary>
    /// Sends as the process's logged-on Windows user. The server string may carry ':port' and
    /// ':ssl' suffixes. An empty string for from, to or smtpServer throws ArgumentNullException
    /// just as null does.
    /// </summary>
    void IEmail.SendSMTP(string from, string to, string subject, string body, bool htmlFormatted, string smtpServer)
    {
      if (string.IsNullOrEmpty(from))
      {
        throw new ArgumentNullException("from");
      }
      if (string.IsNullOrEmpty(to))
      {
        throw new ArgumentNullException("to");
      }
      if (string.IsNullOrEmpty(smtpServer))
      {
        throw new ArgumentNullException("smtpServer");
      }
      var serverParts = UriHelper.BuildSmtpUri(smtpServer);
      var serverAddress = serverParts.URI;
      var enableSsl = serverParts.WithSsl;
      // DefaultNetworkCredentials supplies the current user's identity instead of a stored name
      // and password.
      var credentials = CreateCredentials(AuthenticationType.CurrentCredentials, null, null);
      // This older entry point has no display name, cc, bcc or attachments, so those are passed as
      // null.
      SendSMTP(from, null, to, null, null, subject, body, htmlFormatted, null, serverAddress, enableSsl, credentials);
    }

    /// <summary>
    /// Works like IEmail.SendSMTP but with explicit credentials. CreateCredentials throws for an
    /// empty userName only after the server string has been parsed, so a malformed server reports
    /// first. An empty password is accepted.
    /// </summary>
    void IEmail.SendSMTPAuthorized(string from, string to, string subject, string body, bool htmlFormatted, string smtpServer, string userName, string password)
    {
      if (string.IsNullOrEmpty(from))
      {
        throw new ArgumentNullException("from");
      }
      if (string.IsNullOrEmpty(to))
      {
        throw new ArgumentNullException("to");
      }
      if (string.IsNullOrEmpty(smtpServer))
      {
        throw new ArgumentNullException("smtpServer");
      }
      var serverParts = UriHelper.BuildSmtpUri(smtpServer);
      var serverAddress = serverParts.URI;
      var enableSsl = serverParts.WithSsl;
      var credentials = CreateCredentials(AuthenticationType.UsernamePassword, userName, password);
      SendSMTP(from, null, to, null, null, subject, body, htmlFormatted, null, serverAddress, enableSsl, credentials);

    }

    /// <summary>
    /// Unlike every other entry point, this one never throws. Any exception, including a cancelled
    /// MAPI dialog or a missing attachment file, is written to Trace and returned as false. from is
    /// passed as null, so no originator recipient is added.
    /// </summary>
    bool IEmail.SendMAPI(string subject, string body, string to, string cc, string bcc, string attachments, 
      bool showDialog)
    {
      try
      {
        SendMAPI(null, to, cc, bcc, subject, body, attachments, showDialog);
        return true;
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.ToString());
        return false;
      }
    }

    #endregion

    #region IEmail2 implementation

    /// <summary>
    /// Exceptions reach the COM caller. A send that MAPI reports as error number 1 arrives as a
    /// COMException carrying HResultOperationCanceled.
    /// </summary>
    void IEmail2.SendMAPI(string from, string to, string cc, string bcc, string subject, string body, string attachments, bool showDialog)
    {
      SendMAPI(from, to, cc, bcc, subject, body, attachments, showDialog);
    }

    /// <summary>
    /// Anonymous gives null credentials, CurrentCredentials uses the logged-on user, and
    /// UsernamePassword requires a non-empty userName. The display name is used only when it is not
    /// null.
    /// </summary>
    void IEmail2.SendSMTP(string from, string displayName, string to, string cc, string bcc, string subject, string body, bool htmlFormatted, string attachments, string serverAddress, AuthenticationType authType, string userName, string password)
    {
      if (string.IsNullOrEmpty(from))
      {
        throw new ArgumentNullException("from");
      }
      if (string.IsNullOrEmpty(to))
      {
        throw new ArgumentNullException("to");
      }
      if (string.IsNullOrEmpty(serverAddress))
      {
        throw new ArgumentNullException("serverAddress");
      }
      // For example, 'relay:2525:ssl' yields host relay, port 2525 and SSL on, and a bare 'relay'
      // yields port 25 with SSL off.
      var serverParts = UriHelper.BuildSmtpUri(serverAddress);
      var serverUri = serverParts.URI;
      var enableSsl = serverParts.WithSsl;
      var credentials = CreateCredentials(authType, userName, password);
      SendSMTP(from, displayName, to, cc, bcc, subject, body, htmlFormatted, attachments, serverUri, enableSsl, credentials);
    }

    /// <summary>
    /// The server address is not run through BuildSmtpUri. It must be a full absolute URI of the
    /// EWS endpoint, since new Uri throws UriFormatException for a bare host name.
    /// </summary>
    void IEmail2.SendExchange2007EWS(string from, string to, string cc, string bcc, string subject, string body, bool htmlFormatted, string attachments, string serverAddress, AuthenticationType authType, string userName, string password, bool saveSentMessage)
    {
      if (string.IsNullOrEmpty(from))
      {
        throw new ArgumentNullException("from");
      }
      if (string.IsNullOrEmpty(to))
      {
        throw new ArgumentNullException("to");
      }
      if (string.IsNullOrEmpty(serverAddress))
      {
        throw new ArgumentNullException("serverAddress");
      }
      var serverUri = new Uri(serverAddress);
      var credentials = CreateCredentials(authType, userName, password);
      SendExchange2007EWS(from, to, cc, bcc, subject, body, htmlFormatted, attachments, serverUri, credentials, saveSentMessage);
    }

    #endregion

    /// <summary>
    /// Builds one SimpleMapi message in order: the optional originator, then To, Cc and Bcc
    /// recipients, then attachments, then Send. showDialog is passed to Send unchanged.
    /// </summary>
    protected virtual void SendMAPI(string from, string to, string cc, string bcc, string subject, string body, 
      string attachments, bool showDialog)
    {
      // Captured so the finally block can restore the working directory if the MAPI send changed
      // it.
      string workingDir = Environment.CurrentDirectory;
      try
      {
        var mapi = new SimpleMapi();
        mapi.Reset();
        if (!string.IsNullOrEmpty(from))
        {
          mapi.AddRecip(from, null, RecipientClass.MapiORIG);
        }
        if (!string.IsNullOrEmpty(to))
        {
          // Empty entries from ';;' or a trailing ';' are dropped, but entries are not trimmed. So
          // 'a@x; b@y' adds 'a@x' and ' b@y' with a leading space.
          foreach (var recipient in to.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
          {
            mapi.AddRecip(recipient, null, RecipientClass.MapiTO);
          }
        }
        if (!string.IsNullOrEmpty(cc))
        {
          foreach (var recipient in cc.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
          {
            mapi.AddRecip(recipient, null, RecipientClass.MapiCC);
          }
        }
        if (!string.IsNullOrEmpty(bcc))
        {
          foreach (var recipient in bcc.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
          {
            mapi.AddRecip(recipient, null, RecipientClass.MapiBCC);
          }
        }

        // Check whether the files exit first. SimpleMapi doesn't seem to fail if the files
        //do not exist so handle it here.
        FileInfo[] fileInfos = null;
        // Unlike SendSMTP, only null is skipped here. An empty string splits into zero entries, so
        // fileInfos has length 0 and nothing is attached.
        if (attachments != null)
        {
          var attachmentArray = attachments.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
          fileInfos = new FileInfo[attachmentArray.Length];
          for (var i = 0; i < fileInfos.Length; i++)
          {
            fileInfos[i] = new FileInfo(attachmentArray[i]);
            // The existence check is made before each Attach call. A later missing file throws
            // after earlier files were attached, but before Send, so nothing is sent.
            if (!fileInfos[i].Exists)
            {
              throw new FileNotFoundException(string.Format("Attachment file {0} does not exist.",
                                                            fileInfos[i].FullName),
                                              fileInfos[i].FullName);
            }
            // FullName resolves a relative path against the current directory at this moment,
            // before MAPI can change it.
            mapi.Attach(fileInfos[i].FullName);
          }
        }
        if (!mapi.Send(subject, body, showDialog))
        {
          // Error number 1 is mapped to cancellation, so COM callers get
          // HRESULT_FROM_WIN32(ERROR_CANCELLED). Any other failure becomes an ApplicationException
          // carrying mapi.Error() text.
          if (mapi.ErrorNo == 1)
          {
            throw new COMException("Operation canceled.", HResultOperationCanceled);
          }
          throw new ApplicationException(string.Format("SendMAPI failed! MAPI error: {0}", mapi.Error()));
        }
      } 
      finally 
      {
        // restore original working dir if it has been changed
        if (!string.Equals(workingDir, Environment.CurrentDirectory, StringComparison.InvariantCultureIgnoreCase))
        {
          Trace.WriteLine(string.Format("DalreRel.Tools.Network - SendMAPI: Working directory changed from {0} to {1}. Resetting.", workingDir, Environment.CurrentDirectory));
          Environment.CurrentDirectory = workingDir;
        }
      }
    }

    /// <summary>
    /// Of serverAddress, only Host and Port are used, since the smtp scheme only carries what
    /// BuildSmtpUri parsed. Null credentials are set on the client as they are. The message is
    /// disposed on every path.
    /// </summary>
    protected virtual void SendSMTP(string from, string displayName, string to, string cc, string bcc, string subject, string body, 
      bool htmlFormatted, string attachments, Uri serverAddress, bool enableSsl, NetworkCredential credentials)
    {
      string workingDir = Environment.CurrentDirectory;
      MailMessage message = null;
      try
      {
        var encoding = Encoding.UTF8;
        message = new MailMessage();
        // An empty but non-null displayName still takes the three-argument constructor, with the
        // display name encoded as UTF-8.
        message.From = displayName != null
                      ? new MailAddress(from, displayName, encoding)
                      : new MailAddress(from);
        // to is not null-checked here because every caller has already rejected an empty value.
        // Each entry goes through MailAddress, which throws FormatException for a malformed
        // address, before any network traffic.
        foreach (var recipient in to.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
          message.To.Add(new MailAddress(recipient));
        }
        if (!string.IsNullOrEmpty(cc))
        {
          foreach (var recipient in cc.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
          {
            message.CC.Add(new MailAddress(recipient));
          }
        }
        if (!string.IsNullOrEmpty(bcc))
        {
          foreach (var recipient in bcc.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
          {
            message.Bcc.Add(new MailAddress(recipient));
          }
        }
        // UTF-8 for both subject and body keeps non-ASCII text intact in the headers and content.
        message.SubjectEncoding = encoding;
        message.Subject = subject;
        message.BodyEncoding = encoding;
        message.Body = body;
        message.IsBodyHtml = htmlFormatted;
        // Both null and empty are skipped. A missing file throws with the path as given, not the
        // full path, and stops the send before the client is created.
        if (!string.IsNullOrEmpty(attachments))
        {
          foreach (var attachment in attachments.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
          {
            var info = new FileInfo(attachment);
            if (!info.Exists)
            {
              throw new FileNotFoundException(string.Format("Attachment file {0} does not exist.", attachment),
                                              attachment);
            }
            // Every file is sent as generic binary content. The disposition dates copy the file's
            // creation, last write and last access times.
            var email = new Attachment(info.FullName, "application/octet-stream");
            var email_content_disposition = email.ContentDisposition;
            email_content_disposition.CreationDate = info.CreationTime;
            email_content_disposition.ModificationDate = info.LastWriteTime;
            email_content_disposition.ReadDate = info.LastAccessTime;
            message.Attachments.Add(email);
          }
        }

        SmtpClient smtp = null;
        // We can do Send(message), SendAsync(message, message), SendAsync(message, userState), BeginSend or Task SendMailAsync, we're going synchronous
        smtp = new SmtpClient(serverAddress.Host, serverAddress.Port);
        // Send is synchronous: it returns once the server accepts the message or throws. The using
        // block disposes the client either way.
        using (smtp)
        {
          smtp.Credentials = credentials;
          smtp.EnableSsl = enableSsl;
          smtp.Send(message);
        }
      }
      finally
      {
        // Disposing the message also disposes its attachments, releasing the file handles they
        // opened, even when the send failed.
        if (message != null)
        {
          message.Dispose();
        }
        // restore original working dir if it has been changed
        if (!string.Equals(workingDir, Environment.CurrentDirectory, StringComparison.InvariantCultureIgnoreCase))
        {
          Trace.WriteLine(string.Format("DalreRel.Tools.Network - SendSMTP: Working directory changed from {0} to {1}. Resetting.", workingDir, Environment.CurrentDirectory));
          Environment.CurrentDirectory = workingDir;
        }
      }
    }

    /// <summary>
    /// Makes three SOAP calls in a fixed order on one binding: CreateItem saves a draft,
    /// CreateAttachment adds files to it, and SendItem sends it by id. Attachments need the draft's
    /// id, and SendItem needs the id and change key as they stand after the attachments were added.
    /// </summary>
    protected virtual void SendExchange2007EWS(string from, string to, string cc, string bcc, string subject, string body, bool htmlFormatted, string attachments, Uri serverAddress, NetworkCredential credentials, bool saveSentMessage)
    {
      string workingDir = Environment.CurrentDirectory;
      // The caller's from is kept for Reply-To. When the credentials carry a user name, that name
      // replaces from as the mailbox for Drafts, Sent Items and Sender. For example, from 'a' with
      // user 'svc' saves the draft in svc's Drafts, and replies go to 'a'.
      string replyToSender = from;
      from = string.IsNullOrEmpty(credentials.UserName) ? from : credentials.UserName; 
      try
      {
        using (var exchangeService = new ExchangeServiceBinding())
        {
          // The current culture tag, such as 'en-US', goes out both as the MailboxCulture SOAP
          // header and as the message's Culture.
          var cultureTag = System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag;
          exchangeService.Url = serverAddress.AbsoluteUri;
          exchangeService.Credentials = credentials;
          exchangeService.MailboxCulture = new language();
          exchangeService.MailboxCulture.Text = new[] { cultureTag };
          // [1] Save unsent message to Drafts
          { 
            var createMessageRequest = new CreateItemType();
            // SaveOnly only stores the draft. The Specified flag must be true, or XmlSerializer
            // omits the MessageDisposition attribute entirely.
            createMessageRequest.MessageDisposition = MessageDispositionType.SaveOnly;
            createMessageRequest.MessageDispositionSpecified = true;
            createMessageRequest.SavedItemFolderId = new TargetFolderIdType();
            var draftFolderId = new DistinguishedFolderIdType();
            draftFolderId.Mailbox = new EmailAddressType();
            draftFolderId.Mailbox.EmailAddress = from;
            draftFolderId.Id = DistinguishedFolderIdNameType.drafts;
            createMessageRequest.SavedItemFolderId.Item = draftFolderId;
            createMessageRequest.Items = new NonEmptyArrayOfAllItemsType();
            var emailMessage = new MessageType();
            emailMessage.Culture = cultureTag;
            emailMessage.Sender = new SingleRecipientType();
            emailMessage.Sender.Item = new EmailAddressType();
            emailMessage.Sender.Item.EmailAddress = from;
            var toAddresses = to.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            emailMessage.ToRecipients = new EmailAddressType[toAddresses.Length];
            for (var i = 0; i < toAddresses.Length; i++)
            {
              emailMessage.ToRecipients[i] = new EmailAddressType();
              emailMessage.ToRecipients[i].EmailAddress = toAddresses[i];
            }
            if (!string.IsNullOrEmpty(cc))
            {
              var ccAddresses = cc.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
              emailMessage.CcRecipients = new EmailAddressType[ccAddresses.Length];
              for (var i = 0; i < ccAddresses.Length; i++)
              {
                emailMessage.CcRecipients[i] = new EmailAddressType();
                emailMessage.CcRecipients[i].EmailAddress = ccAddresses[i];
              }
            }
            if (!string.IsNullOrEmpty(bcc))
            {
              var bccAddresses = bcc.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
              emailMessage.BccRecipients = new EmailAddressType[bccAddresses.Length];
              for (var i = 0; i < bccAddresses.Length; i++)
              {
                emailMessage.BccRecipients[i] = new EmailAddressType();
                emailMessage.BccRecipients[i].EmailAddress = bccAddresses[i];
              }
            }
            emailMessage.Subject = subject;
            emailMessage.Body = new BodyType();
            emailMessage.Body.BodyType1 = htmlFormatted ? BodyTypeType.HTML : BodyTypeType.Text;
            emailMessage.Body.Value = body;
            // Reply-To carries the caller's original from as both address and name, so replies
            // reach it even when Sender was replaced by the credential user name.
            emailMessage.ReplyTo = new EmailAddressType[1];
            emailMessage.ReplyTo[0] = new EmailAddressType();
            emailMessage.ReplyTo[0].EmailAddress = replyToSender;
            emailMessage.ReplyTo[0].Name = replyToSender;
            createMessageRequest.Items.Items = new ItemType[] { emailMessage };
            CreateItemResponseType createMessageResponse;
            try
            {
              createMessageResponse = exchangeService.CreateItem(createMessageRequest);
              // A Warning aborts the send just as an Error does, because the dispatcher throws for
              // both.
              DispatchExchange2007EWSResponse(createMessageResponse.ResponseMessages);
            }
            catch (Exception)
            {
              throw;
            }
            // Only the first response message is read, matching the single item created. Its
            // ItemId holds the Id and ChangeKey that the later calls need.
            var createItemResponseMessageType = (ItemInfoResponseMessageType) createMessageResponse.ResponseMessages.Items[0];
            var emailItemId = ((MessageType) createItemResponseMessageType.Items.Items[0]).ItemId;
            if (!string.IsNullOrEmpty(attachments))
            {
              // [2] Attaching files
              var attachmentRequest = new CreateAttachmentType();
              // Every listed file must exist. Each one is read whole into memory and serialized as
              // base64 content, named by its file name without the directory.
              var attacmentList = attachments.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
              attachmentRequest.ParentItemId = emailItemId;
              attachmentRequest.Attachments = new AttachmentType[attacmentList.Length];
              for (var n = 0; n < attacmentList.Length; n++)
              {
                var info = new FileInfo(attacmentList[n]);
                if (!info.Exists)
                {
                  throw new FileNotFoundException(string.Format("Attachment file {0} does not exist.", info.FullName),
                                                  info.FullName);
                }
                var attachment = new FileAttachmentType();
                attachment.Name = info.Name;
                byte[] data;
                // FileShare.Read lets other processes keep reading the file while it is loaded.
                using (var file = new FileStream(info.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                  data = new byte[file.Length];
                  file.Read(data, 0, data.Length);
                }
                attachment.Content = data;
                attachmentRequest.Attachments[n] = attachment;
              }
              CreateAttachmentResponseType attachmentResponse;
              try
              {
                attachmentResponse = exchangeService.CreateAttachment(attachmentRequest);
                DispatchExchange2007EWSResponse(attachmentResponse.ResponseMessages);
              }
              catch (Exception)
              { 
                throw;
              }
              // Adding attachments changes the draft. The root item id and change key from the
              // first returned attachment are copied into emailItemId, so SendItem targets the
              // updated draft.
              var attachmentInfoResponseMessage =
                (AttachmentInfoResponseMessageType)attachmentResponse.ResponseMessages.Items[0];
              var newAttachmentId = attachmentInfoResponseMessage.Attachments[0].AttachmentId;
              emailItemId.Id = newAttachmentId.RootItemId;
              emailItemId.ChangeKey = newAttachmentId.RootItemChangeKey;
            }
            // [3] Send message
            var sendMessageRequest = new SendItemType();
            sendMessageRequest.ItemIds = new BaseItemIdType[] { emailItemId };
            // When true, a copy is saved to the Sent Items of the from mailbox. When false, no
            // folder id is set.
            sendMessageRequest.SaveItemToFolder = saveSentMessage;
            if (sendMessageRequest.SaveItemToFolder)
            {
              sendMessageRequest.SavedItemFolderId = new TargetFolderIdType();
              var sentItemsFolderId = new DistinguishedFolderIdType();
              sentItemsFolderId.Mailbox = new EmailAddressType();
              sentItemsFolderId.Mailbox.EmailAddress = from;
              sentItemsFolderId.Id = DistinguishedFolderIdNameType.sentitems;
              sendMessageRequest.SavedItemFolderId.Item = sentItemsFolderId;
            }
            SendItemResponseType sendMessageResponse;
            try
            {
              sendMessageResponse = exchangeService.SendItem(sendMessageRequest);
              DispatchExchange2007EWSResponse(sendMessageResponse.ResponseMessages);
            }
            catch (Exception)
            {
              throw;
            }
          }
        }
      } 
      finally 
      {
        // restore original working dir if it has been changed
        if (!string.Equals(workingDir, Environment.CurrentDirectory, StringComparison.InvariantCultureIgnoreCase))
        {
          Trace.WriteLine(string.Format("DalreRel.Tools.Network - SendExchange2007EWS: Working directory changed from {0} to {1}. Resetting.", workingDir, Environment.CurrentDirectory));
          Environment.CurrentDirectory = workingDir;
        }
      }
    }

    /// <summary>
    /// Checks every response message in order. The first Error or Warning throws a plain Exception
    /// with that message's text, and if every message is Success it returns normally.
    /// </summary>
    protected void DispatchExchange2007EWSResponse(ArrayOfResponseMessagesType responses)
    {
      var messages = responses.Items;
      foreach (var message in messages)
      {
        if (message.ResponseClass == ResponseClassType.Error)
        {
          throw new Exception("Error: " + message.MessageText);
        }
        else if (message.ResponseClass == ResponseClassType.Warning)
        {
          throw new Exception("Warning: " + message.MessageText);
        }
      }
    }

    /// <summary>
    /// Maps the chosen AuthenticationType to credentials. Anonymous gives null, CurrentCredentials
    /// gives the process's default network credentials, and UsernamePassword needs a non-empty
    /// userName, while password may be null or empty. The default branch handles values outside the
    /// enum, which a caller can pass by casting an integer.
    /// </summary>
    protected virtual NetworkCredential CreateCredentials(AuthenticationType authType, string userName, 
      string password)
    {
      NetworkCredential credentials;
      switch (authType)
      {
        case AuthenticationType.CurrentCredentials:
          credentials = CredentialCache.DefaultNetworkCredentials;
          break;
        case AuthenticationType.UsernamePassword:
          if (string.IsNullOrEmpty(userName))
          {
            throw new ArgumentNullException("userName");
          }
          credentials = new NetworkCredential(userName, password);
          break;
        case AuthenticationType.Anonymous:
          credentials = null;
          break;
        default:
          throw new ArgumentException(string.Format("Authentication type {0} not supported.", authType),
                                      "authType");
      }
      return credentials;
    }
  }
}
