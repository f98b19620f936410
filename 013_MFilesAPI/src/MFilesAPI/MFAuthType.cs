/*
 * Embedded interop enum whose four values run from 0 to 3.
 */
namespace MFilesAPI
{
    [System.Runtime.InteropServices.TypeIdentifierAttribute(@"b9c079aa-92dd-4fb4-a0e0-aa3198955b45", @"MFilesAPI.MFAuthType")]
    public enum MFAuthType
    {
        /// <summary>
        /// Zero, so an uninitialized MFAuthType field reads as this member.
        /// </summary>
        MFAuthTypeUnknown = 0,
        
        MFAuthTypeLoggedOnWindowsUser = 1,
        
        MFAuthTypeSpecificWindowsUser = 2,
        
        MFAuthTypeSpecificMFilesUser = 3,
    }
}
