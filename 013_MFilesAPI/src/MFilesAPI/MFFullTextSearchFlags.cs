/*
 * Embedded interop enum whose nonzero members are each a single bit (2^2, 2^17, 2^18, 2^28, 2^29),
 * so combining them with OR gives distinct values. For example, Stemming | LookInMetaData is 4 +
 * 268435456 = 268435460.
 */
namespace MFilesAPI
{
    [System.Runtime.InteropServices.TypeIdentifierAttribute(@"b9c079aa-92dd-4fb4-a0e0-aa3198955b45", @"MFilesAPI.MFFullTextSearchFlags")]
    public enum MFFullTextSearchFlags
    {
        MFFullTextSearchFlagsNone = 0,

        MFFullTextSearchFlagsStemming = 4,

        MFFullTextSearchFlagsTypeAllWords = 131072,

        MFFullTextSearchFlagsTypeAnyWords = 262144,

        MFFullTextSearchFlagsLookInMetaData = 268435456,

        MFFullTextSearchFlagsLookInFileData = 536870912,
    }
}
