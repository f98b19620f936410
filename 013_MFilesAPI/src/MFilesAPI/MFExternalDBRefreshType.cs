/*
 * Embedded interop enum with three sequential values. Zero, None, is also the default in
 * SearchForValueListItemsEx.
 */
namespace MFilesAPI
{
    [System.Runtime.InteropServices.TypeIdentifierAttribute(@"b9c079aa-92dd-4fb4-a0e0-aa3198955b45", @"MFilesAPI.MFExternalDBRefreshType")]
    public enum MFExternalDBRefreshType
    {
        MFExternalDBRefreshTypeNone = 0,
        
        MFExternalDBRefreshTypeQuick = 1,
        
        MFExternalDBRefreshTypeFull = 2,
    }
}
