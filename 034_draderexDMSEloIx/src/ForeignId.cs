/*
 * Identifies a document version as a guid and a version joined by '@'. Implicit operators convert
 * to and from that text form, and FromSord fills both parts from an index server Sord and an
 * optional DocVersion.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using EloixClient.IndexServer;


namespace draderex.DMS.EloIx {
  /// <summary>Foreign identifier, structured GUID@Version</summary>
  public class ForeignId {

    #region Properties

    public string EloGuid { get; set; }

    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Elo")]
    public string EloVersion { get; set; }

    #endregion

    #region Constructors

    public ForeignId() {
      // nothing
    }

    public ForeignId(Sord sord, DocVersion docVersion) {
      FromSord(sord, docVersion);
    }

    /// <summary>
    /// Split always yields at least one item, so EloGuid is always set. "abc@3" gives "abc" and
    /// "3", "abc" leaves EloVersion null, and text after a second '@' is dropped.
    /// </summary>
    public ForeignId(string foreignId) {
      if (foreignId != null) {
        string[] items = foreignId.Split('@');
        if (items.Length >= 1) EloGuid = items[0];
        if (items.Length >= 2) EloVersion = items[1];
      }
    }

    #endregion

    #region Operator overloads

    [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
    public static implicit operator string(ForeignId foreignId) {
      if (foreignId == null)
        return null;

      if (!string.IsNullOrEmpty(foreignId.EloGuid))
        return foreignId.EloGuid + '@' + foreignId.EloVersion;

      return "";
    }

    [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
    public static implicit operator ForeignId(string foreignId) {
      return new ForeignId(foreignId ?? "");
    }

    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "sord")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sord")]
    public void FromSord(Sord sord, DocVersion docVersion) {
      if (sord == null)
        throw new ArgumentNullException("sord");

      EloGuid = sord.guid;
      // Version precedence: the docVersion passed in, then the Sord's own docVersion, then "".
      EloVersion = docVersion == null ? (sord.docVersion == null ? "" : sord.docVersion.version) : docVersion.version;

    }

    #endregion

  }
}
