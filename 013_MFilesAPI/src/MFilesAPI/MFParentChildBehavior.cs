/*
 * Embedded interop enum with three sequential values, where 0 (None) is what an uninitialized
 * field holds.
 */
namespace MFilesAPI
{
    [System.Runtime.InteropServices.TypeIdentifierAttribute(@"b9c079aa-92dd-4fb4-a0e0-aa3198955b45", @"MFilesAPI.MFParentChildBehavior")]
    public enum MFParentChildBehavior
    {
        MFParentChildBehaviorNone = 0,
        
        MFParentChildBehaviorIncludeChildValues = 1,
        
        MFParentChildBehaviorIncludeParentValues = 2,
    }
}
