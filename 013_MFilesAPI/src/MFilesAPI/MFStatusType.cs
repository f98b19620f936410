/*
 * Embedded interop enum of sixteen contiguous members numbered 0 to 15. The
 * TypeIdentifierAttribute scope GUID and name tie it to the matching enum in the type library, so
 * values pass to COM calls unchanged as ints.
 */
namespace MFilesAPI
{
    [System.Runtime.InteropServices.TypeIdentifierAttribute(@"b9c079aa-92dd-4fb4-a0e0-aa3198955b45", @"MFilesAPI.MFStatusType")]
    public enum MFStatusType
    {
        /// <summary>
        /// Zero, so an uninitialized MFStatusType variable reads as CheckedOut, not as an empty or
        /// unknown state.
        /// </summary>
        MFStatusTypeCheckedOut = 0,
        
        MFStatusTypeCheckedOutTo = 1,
        
        MFStatusTypeCheckedOutAt = 2,
        
        MFStatusTypeObjectID = 3,
        
        MFStatusTypeObjectVersionID = 4,
        
        MFStatusTypeDeleted = 5,
        
        MFStatusTypeObjectTypeID = 6,
        
        MFStatusTypeIsLatestCheckedInVersion = 7,
        
        MFStatusTypeExtID = 8,
        
        MFStatusTypeLatestOrSpecific = 9,
        
        MFStatusTypeObjectTypeAndID = 10,
        
        MFStatusTypeObjectFlags = 11,
        
        MFStatusTypeOriginalVaultGUID = 12,
        
        MFStatusTypeOriginalObjectType = 13,
        
        MFStatusTypeOriginalObjectID = 14,
        
        MFStatusTypeOriginalObjectIDSegment = 15,
    }
}
