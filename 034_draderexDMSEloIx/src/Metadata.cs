/*
 * Holds a document's metadata as string pairs: index fields under their own names and system
 * attributes under keys starting with _ELO_. FromSord copies an index server Sord and DocVersion
 * into the dictionary, joining multi-valued fields with '¶'. ToSord writes the name, description
 * and matching fields back into an existing Sord, splitting on the same character. The properties
 * derive the mask number and the guid@version id from the _ELO_ keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EloixClient.IndexServer;


namespace draderex.DMS.EloIx {
  /// <summary>Document metadata dictionary</summary>
  [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
  public class Metadata : Dictionary<string, string> {

    #region Properties

    /// <summary>
    /// Document type
    /// </summary>
    public string DocumentType {
      get {
        // A missing key and an empty value both give "".
        return (ContainsKey("_ELO_OBJMASKNO") && !string.IsNullOrEmpty(this["_ELO_OBJMASKNO"])) ? this["_ELO_OBJMASKNO"] : "";
      }
      set {
        // Setting a type drops the stored mask name, which belonged to the previous mask; setting
        // null removes both keys.
        if (value != null) {
          this["_ELO_OBJMASKNO"] = value;
          if (ContainsKey("_ELO_OBJMASKNAME"))
            Remove("_ELO_OBJMASKNAME");
        } else {
          if (ContainsKey("_ELO_OBJMASKNO"))
            Remove("_ELO_OBJMASKNO");
          if (ContainsKey("_ELO_OBJMASKNAME"))
            Remove("_ELO_OBJMASKNAME");
        }
      }
    }

    /// <summary>
    /// Document type as number
    /// </summary>
    public int MaskNo {
      // Returns -1 when no type is set or the type is not an integer, e.g. "12" gives 12 and
      // "Invoice" gives -1.
      get {
        string documentType = DocumentType;
        int maskNo;
        if (!string.IsNullOrEmpty(documentType) && int.TryParse(documentType, out maskNo))
          return maskNo;
        return -1;
      }
      set {
        DocumentType = value.ToString();
      }
    }

    /// <summary>
    /// Foreign id (guid@version)
    /// </summary>
    public string ForeignId {
      // Always contains '@' and gives "@" when neither key is set, unlike ForeignId's string
      // conversion, which returns "" for an empty guid.
      get {
        string guid = (ContainsKey("_ELO_OBJGUID") && !string.IsNullOrEmpty(this["_ELO_OBJGUID"])) ? this["_ELO_OBJGUID"] : "";
        string ver = (ContainsKey("_ELO_OBJVERSION") && !string.IsNullOrEmpty(this["_ELO_OBJVERSION"])) ? this["_ELO_OBJVERSION"] : "";
        return guid + '@' + ver;
      }
    }

    #endregion

    #region Constructors

    public Metadata() {
      // nothing
    }

    public Metadata(Dictionary<string, string> dictionary)
      : base(dictionary) {
        // nothing
      }

    /// <summary>
    /// Values are converted with ToString, so a null value throws.
    /// </summary>
    public Metadata(Dictionary<string, object> dictionary)
      : base(dictionary.ToDictionary(i => i.Key, i => i.Value.ToString())) {
        // nothing
      }

    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "sord")]
    public Metadata(Sord sord, DocVersion docVersion) {
      FromSord(sord, docVersion);
    }

    #endregion

    #region Operator overloads

    /// <summary>
    /// Builds a new Dictionary&lt;string, object&gt; holding the same pairs, in the form the
    /// serializer writes.
    /// </summary>
    public static implicit operator Dictionary<string, object>(Metadata metadata) {
      return (Dictionary<string, object>)metadata.ToDictionary(i => i.Key, i => (object)i.Value);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Convert Sord and DocVersion to Metadata
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "sord")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sord")]
    public void FromSord(Sord sord, DocVersion docVersion) {
      // A null sord leaves the dictionary unchanged instead of throwing.
      if (sord != null) {
        if (sord.objKeys != null) {
          // A field with data ["a","b"] is stored as "a¶b". Fields are copied first so that
          // ELO_FNAME is already present when _ELO_OBJFILENAME is set below.
          foreach (ObjKey objKey in sord.objKeys)
            this[objKey.name] = string.Join("¶", objKey.data);
        }

        this["_ELO_OBJXDATE"] = sord.XDateIso;
        this["_ELO_OBJIDATE"] = sord.IDateIso;
        this["_ELO_OBJMASKNO"] = sord.mask.ToString();
        this["_ELO_OBJMASKNAME"] = sord.maskName;
        this["_ELO_OBJSHORT"] = sord.name;
        this["_ELO_OBJMEMO"] = sord.desc;
        // This key is always written, possibly as "", which the filename check below relies on.
        this["_ELO_OBJFILENAME"] = ContainsKey("ELO_FNAME") ? this["ELO_FNAME"] : "";
        this["_ELO_OBJTYPEEX"] = sord.type.ToString();
        this["_ELO_OBJGUID"] = sord.guid;
        this["_ELO_OBJID"] = sord.id.ToString();
        // Only the first reference path is kept; "" when there is none.
        this["_ELO_OBJARCPATH"] = (sord.refPaths != null) && (sord.refPaths.Length > 0) ? sord.refPaths[0].pathAsString : "";

        // A docVersion passed in takes precedence over the Sord's current version.
        if (docVersion == null)
          docVersion = sord.docVersion;

        if (docVersion != null) {
          this["_ELO_OBJEXT"] = docVersion.ext;
          this["_ELO_OBJVERSION"] = docVersion.version;
          this["_ELO_OBJDOCID"] = docVersion.id.ToString();
          this["_ELO_OBJDOCGUID"] = docVersion.guid;
          this["_ELO_OBJDOCCREATEDATE"] = docVersion.createDateIso;
        }

        // Fallback name: short name "Report: Q1" with extension "pdf" becomes "Report: Q1.pdf",
        // and then on Windows "Report_ Q1.pdf" after the ':' is replaced. A blank short name is
        // replaced by a new random GUID.
        if (string.IsNullOrEmpty(this["_ELO_OBJFILENAME"])) {
          string short_ = (ContainsKey("_ELO_OBJSHORT") ? this["_ELO_OBJSHORT"] : "").Trim();

          if (string.IsNullOrEmpty(short_))
            short_ = Guid.NewGuid().ToString("D");

          string ext = (ContainsKey("_ELO_OBJEXT") ? this["_ELO_OBJEXT"] : "");

          if (!string.IsNullOrEmpty(ext))
            ext = "." + ext;

          string filename = short_ + ext;

          // Sanitize filename. Replace all invalid file name characters by '_'
          filename = Regex.Replace(filename, string.Format("[{0}]", Regex.Escape(new string(Path.GetInvalidFileNameChars()))), "_");

          this["_ELO_OBJFILENAME"] = filename;
        }
      }
    }

    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "sord")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sord")]
    public void ToSord(Sord sord) {
      if (sord == null)
        throw new ArgumentNullException("sord");

      if (ContainsKey("_ELO_OBJSHORT"))
        sord.name = this["_ELO_OBJSHORT"];

      if (ContainsKey("_ELO_OBJMEMO"))
        sord.desc = this["_ELO_OBJMEMO"];

      foreach (ObjKey objKey in sord.objKeys) {
        string key = objKey.name;

        if (ContainsKey(key))
          objKey.data = this[key].Split('¶');
      }

      if (ContainsKey("ELO_FNAME")) {
        // If the Sord has no key with id 51, an ELO_FNAME key with that id is appended. If one
        // exists, it keeps whatever the loop above gave it.
        ObjKey elo_fname = (from x in sord.objKeys where x.id == 51 select x).FirstOrDefault();
        if (elo_fname == null) {
          List<ObjKey> lo = new List<ObjKey>(sord.objKeys);
          lo.Add(new ObjKey() { id = 51, name = "ELO_FNAME", data = this["ELO_FNAME"].Split('¶') });
          sord.objKeys = lo.ToArray();
        }
      }

    }

    #endregion

  }
}
