/*
 * Embedded interop enum whose nonzero members are each a single bit, with 8 and 32 left unused, so
 * they combine with OR. For example, LookInAllVersions | LookAllObjectTypes is 1 + 4 = 5.
 */
namespace MFilesAPI
{
    [System.Runtime.InteropServices.TypeIdentifierAttribute(@"b9c079aa-92dd-4fb4-a0e0-aa3198955b45", @"MFilesAPI.MFSearchFlags")]
    public enum MFSearchFlags
    {
        MFSearchFlagNone = 0,
        
        MFSearchFlagLookInAllVersions = 1,
        
        MFSearchFlagReturnLatestVisibleVersion = 2,

        MFSearchFlagLookAllObjectTypes = 4,

        MFSearchFlagDisableRelevancyRanking = 16,
        
        MFSearchFlagIncludeUnmanagedObjects = 64,

        MFSearchFlagResultsFromEachRepository = 128,
    }
}
