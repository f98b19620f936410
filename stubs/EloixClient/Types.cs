// Stand-in for the ELO Indexserver .NET client (EloixClient.IndexServer and the BYPS runtime), which cannot be had
// here: the data classes and constants that draderex.DMS.EloIx uses. Only the members the project calls.
using System;
using System.Text.RegularExpressions;

namespace byps
{
    // Message "[TICKET:<ticket>][<text>]" as the server words it; Details carries the exception type "ELOIX:<number>"
    public class BException : Exception
    {
        public BException(string ticket, int exceptionType, string text) : base("[TICKET:" + ticket + "][" + text + "]")
        {
            Details = "ELOIX:" + exceptionType;
        }

        public string Details { get; private set; }

        public override string ToString()
        {
            return base.ToString() + Environment.NewLine + Details;
        }
    }
}

namespace EloixClient.IndexServer
{
    public class SordZ
    {
        public SordZ() { }

        public SordZ(long bset)
        {
            this.bset = bset;
        }

        public long bset;
    }

    public class EditInfoZ
    {
        public EditInfoZ(long bset, SordZ sordZ)
        {
            this.bset = bset;
            this.sordZ = sordZ;
        }

        public long bset;
        public SordZ sordZ;
    }

    public class LockZ { }

    public class CopySordZ
    {
        public long bset;
    }

    // the member selections are kept for the callers; this stand-in always returns every member
    public static class EditInfoC
    {
        public static readonly EditInfoZ mbOnlyId = new EditInfoZ(0L, new SordZ(1L));
        public static readonly EditInfoZ mbSord = new EditInfoZ(1L, new SordZ(-1L));
        public static readonly EditInfoZ mbSordDoc = new EditInfoZ(3L, new SordZ(-1L));
        public static readonly EditInfoZ mbSordDocAtt = new EditInfoZ(7L, new SordZ(-1L));
        public static readonly EditInfoZ mbAll = new EditInfoZ(-1L, new SordZ(-1L));
    }

    public static class SordC
    {
        public static readonly SordZ mbAll = new SordZ(-1L);
    }

    public static class LockC
    {
        public static readonly LockZ NO = new LockZ();
    }

    public static class CopySordC
    {
        public static readonly CopySordZ MOVE = new CopySordZ { bset = 1L };
    }

    public class ObjKey
    {
        public int id;
        public string name;
        public string[] data = new string[0];
    }

    public class ArcPath
    {
        public string pathAsString;
    }

    public class SordDetails
    {
        public int encryptionSet;
    }

    public class DocVersion
    {
        public int id;
        public string guid;
        public string version;
        public string ext;
        public string url;
        public int pathId;
        public int encryptionSet;
        public string uploadResult;
        public string createDateIso;
    }

    public class Sord
    {
        public int id = -1;
        public int parentId;
        public string guid;
        public string name;
        public string desc;
        public int mask;
        public string maskName;
        public int type;
        public int path = 1;
        public string XDateIso = "";
        public string IDateIso = "";
        public ObjKey[] objKeys = new ObjKey[0];
        public ArcPath[] refPaths = new ArcPath[0];
        public DocVersion docVersion;
        public SordDetails details = new SordDetails();
    }

    public class Document
    {
        public string objId;
        public DocVersion[] docs = new DocVersion[0];
    }

    public class MaskName
    {
        public int id;
        public string name;
        public int access;
        public bool documentMask;
    }

    public class EditInfo
    {
        public Sord sord;
        public Document document;
        public MaskName[] maskNames = new MaskName[0];
    }

    public class FindByIndex
    {
        public ObjKey[] objKeys;
        public string maskId;
        public string name;
        public string desc;
        public string iDateIso;
        public string xDateIso;
        public string pathId;
    }

    public class FindOptions
    {
        // any sort order lists the newest object first
        public int sortOrder;
    }

    public class FindInfo
    {
        public FindByIndex findByIndex;
        public FindOptions findOptions;
    }

    public class FindResult
    {
        public Sord[] sords;
        public bool moreResults;
        public string searchId;
    }

    public class IXExceptionData
    {
        public int exceptionType;

        internal static IXExceptionData Parse(string text)
        {
            Match match = Regex.Match(text ?? "", @"ELOIX:(\d+)");
            return new IXExceptionData { exceptionType = match.Success ? int.Parse(match.Groups[1].Value) : 0 };
        }
    }
}
