/*
 * Defines named bits for column attribute flags. Every member is a distinct single bit, so several
 * can be OR-ed into one int and tested with a mask.
 */
namespace SQL2Access
{
    /// <summary>
    /// The enum has no [Flags] attribute, so ToString on a combined value prints a number rather
    /// than member names.
    /// </summary>
    internal enum DBColumnFlags
    {
        IsBookMark = 0x00000001,
        MayDefer = 0x00000002,
        Write = 0x00000004,
        WriteUnknown = 0x00000008,
        IsFixedLength = 0x00000010,
        IsNullable = 0x00000020,
        MayBeNull = 0x00000040,
        IsLong = 0x00000080,
        IsRowId = 0x00000100,
        IsRowVer = 0x00000200,
        CacheDefered = 0x00001000,
        ScaleIsNegative = 0x00004000,
        KeyColumn = 0x00008000,
        IsChapter = 0x00002000,
        IsRowUrl = 0x00010000,
        IsDefaultStream = 0x00020000,
        IsCollection = 0x00040000,
        IsStream = 0x00080000,
        IsRowSet = 0x00100000,
        IsRow = 0x00200000,
        RowSpecificColumn = 0x00400000
    }
}
