using System;
using Procad.Profile.ClientServices;

namespace DalreRel.Tools.ProFile
{
  /// <summary>
  /// A failed call of the ProFile client, with its code
  /// </summary>
  public class ProFileException : Exception
  {
    /// <summary> from the client's exception </summary>
    public ProFileException(DmsException innerException) : base(innerException.DmsMessage, innerException)
    {
      DmsMessage = innerException.DmsMessage;
      switch (innerException.DmsCode)
      {
        case DmsExceptionCode.ExceptionCanceled: DmsCode = ProFileExceptionCode.CanceledByUser; break;
        case DmsExceptionCode.NoConnection: DmsCode = ProFileExceptionCode.NotLoggedIn; break;
        case DmsExceptionCode.UnknownDocument: DmsCode = ProFileExceptionCode.UnknownDocument; break;
        case DmsExceptionCode.UnknownDocumentType: DmsCode = ProFileExceptionCode.UnknownDocumentType; break;
        case DmsExceptionCode.NotLocked: DmsCode = ProFileExceptionCode.NotLocked; break;
        case DmsExceptionCode.LockedByDifferentUser: DmsCode = ProFileExceptionCode.LockedByDifferentUser; break;
        case DmsExceptionCode.FileNotFound: DmsCode = ProFileExceptionCode.FileNotFound; break;
        case DmsExceptionCode.PathNotFound: DmsCode = ProFileExceptionCode.PathNotFound; break;
        case DmsExceptionCode.NoFileExists: DmsCode = ProFileExceptionCode.NoFileExists; break;
        case DmsExceptionCode.WrongFormat: DmsCode = ProFileExceptionCode.WrongFormat; break;
        default: DmsCode = ProFileExceptionCode.UnknownError; break;
      }
    }

    /// <summary> code </summary>
    public ProFileExceptionCode DmsCode { get; }

    /// <summary> message of the client </summary>
    public string DmsMessage { get; }

    /// <summary> runs a call of the client under the client lock; its failure becomes a ProFileException </summary>
    internal static T Call<T>(Func<T> call)
    {
      lock (Connector.DmsClientLockObject.Current)
      {
        try
        {
          return call();
        }
        catch (DmsException e)
        {
          throw new ProFileException(e);
        }
      }
    }
  }

  /// <summary>
  /// Batch calls of the ProFile client
  /// </summary>
  public class ProFileBatchClient
  {
    /// <summary> document types xml (or json) </summary>
    public string GetDocumentTypes(bool useJsonNotation)
    {
      return ProFileException.Call(() => new DmsBatchClient().GetDocumentTypes(useJsonNotation));
    }

    /// <summary> creation template for the document type described in the xml </summary>
    public string GetDocumentCreationTemplate(string documentType, bool useJsonNotation)
    {
      return ProFileException.Call(() => new DmsBatchClient().GetDocumentCreationTemplate(documentType, useJsonNotation));
    }

    /// <summary> copies the document's file into the path; returns the file </summary>
    public string RetrieveDocumentFile(string documentId, string path)
    {
      return ProFileException.Call(() => new DmsBatchClient().RetrieveDocumentFile(documentId, path));
    }
  }

  /// <summary>
  /// Interactive calls of the ProFile client
  /// </summary>
  public class ProFileClient
  {
    /// <summary> stores the file after the user has filled its meta data; returns the document id </summary>
    public string SaveDocumentInteractively(string fullFileName, string metaData, bool useJsonNotation)
    {
      return ProFileException.Call(() => new DmsClient().SaveDocumentInteractively(fullFileName, metaData, useJsonNotation));
    }
  }
}
