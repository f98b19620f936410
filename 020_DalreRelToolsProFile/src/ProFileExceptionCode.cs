using System;

namespace DalreRel.Tools.ProFile
{
  /// <summary>
  /// Exception code
  /// </summary>
  public enum ProFileExceptionCode
  {
    /// <summary> unknown error </summary>
    UnknownError = 0,
    /// <summary> Nicht eingeloggt </summary>
    NotLoggedIn,
    /// <summary> Dokument nicht gefunden, Id nicht bekannt </summary>
    UnknownDocument,
    /// <summary> unbekannter Dokumenttyp </summary>
    UnknownDocumentType,
    /// <summary> Objekt nicht änderbar (nicht editierbar) </summary>
    NotChangeable,
    /// <summary> Abgebrochen durch Benutzer </summary>
    CanceledByUser,
    /// <summary> Datei nicht gefunden </summary>
    FileNotFound,
    /// <summary> Dokument ist nicht im Dokument-Management gesperrt </summary>
    NotLocked,
    /// <summary> Dokument ist bereits gesperrt </summary>
    AlreadyLocked,
    /// <summary> gesperrt durch anderen Benutzer </summary>
    LockedByDifferentUser,
    /// <summary> Pfad nicht gefunden </summary>
    PathNotFound,
    /// <summary> unbekanntes Format </summary>
    WrongFormat,
    /// <summary> Cannot write file </summary>
    CannotWriteFile,
    /// <summary> not implemented, because there is no Profile-API </summary>
    NotYetImplemented,
    /// <summary> can only be implemented with CAD integration </summary>
    OnlyWithCadIntegration,
    /// <summary> No Profile-File exists </summary>
    NoFileExists,
    /// <summary> Abgebrochen durch Benutzer </summary>
    UserAbort = CanceledByUser,
  }
}
