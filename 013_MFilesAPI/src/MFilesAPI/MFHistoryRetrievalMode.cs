/*
 * Embedded interop enum for GetHistoryEx, where Relaxed is 0 and therefore the value of an
 * uninitialized field.
 */
namespace MFilesAPI
{
    [System.Runtime.InteropServices.TypeIdentifierAttribute(@"b9c079aa-92dd-4fb4-a0e0-aa3198955b45", @"MFilesAPI.MFHistoryRetrievalMode")]
    public enum MFHistoryRetrievalMode
    {
        MFHistoryRetrievalRelaxed = 0,
        
        MFHistoryRetrievalAscending = 1,
        
        MFHistoryRetrievalDescending = 2,
    }
}
