/*
 * Embedded interop enum with four sequential values, 0 to 3. default(MFLatestSpecificBehavior) is
 * Normal.
 */
namespace MFilesAPI
{
    [System.Runtime.InteropServices.TypeIdentifierAttribute(@"b9c079aa-92dd-4fb4-a0e0-aa3198955b45", @"MFilesAPI.MFLatestSpecificBehavior")]
    public enum MFLatestSpecificBehavior
    {
        MFLatestSpecificBehaviorNormal = 0,
        
        MFLatestSpecificBehaviorSpecific = 1,
        
        MFLatestSpecificBehaviorLatest = 2,
        
        MFLatestSpecificBehaviorAutomatic = 3,
    }
}
