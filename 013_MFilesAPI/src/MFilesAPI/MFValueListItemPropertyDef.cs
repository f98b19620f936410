/*
 * Embedded interop enum of seven contiguous members numbered 1 to 7, with no member for 0.
 */
namespace MFilesAPI
{
    [System.Runtime.InteropServices.TypeIdentifierAttribute(@"b9c079aa-92dd-4fb4-a0e0-aa3198955b45", @"MFilesAPI.MFValueListItemPropertyDef")]
    public enum MFValueListItemPropertyDef
    {
        /// <summary>
        /// Numbering starts at 1, so default(MFValueListItemPropertyDef) is 0 and names nothing.
        /// </summary>
        MFValueListItemPropertyDefID = 1,
        
        MFValueListItemPropertyDefName = 2,
        
        MFValueListItemPropertyDefOwner = 3,
        
        MFValueListItemPropertyDefParent = 4,
        
        MFValueListItemPropertyDefDeleted = 5,
        
        MFValueListItemPropertyDefObjectType = 6,
        
        MFValueListItemPropertyDefExtID = 7,
    }
}
