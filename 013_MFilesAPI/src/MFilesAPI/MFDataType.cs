/*
 * Embedded interop enum of data type codes. Zero is the uninitialized member, and the numbering
 * has a gap.
 */
namespace MFilesAPI
{
    [System.Runtime.InteropServices.TypeIdentifierAttribute(@"b9c079aa-92dd-4fb4-a0e0-aa3198955b45", @"MFilesAPI.MFDataType")]
    public enum MFDataType
    {
        MFDatatypeUninitialized = 0,
        
        MFDatatypeText = 1,
        
        MFDatatypeInteger = 2,
        
        MFDatatypeFloating = 3,
        
        /// <summary>
        /// Value 4 is skipped, so casting 4 to MFDataType gives an unnamed value.
        /// </summary>
        MFDatatypeDate = 5,
        
        MFDatatypeTime = 6,
        
        MFDatatypeTimestamp = 7,
        
        MFDatatypeBoolean = 8,
        
        MFDatatypeLookup = 9,
        
        MFDatatypeMultiSelectLookup = 10,
        
        MFDatatypeInteger64 = 11,
        
        MFDatatypeFILETIME = 12,
        
        MFDatatypeMultiLineText = 13,
        
        MFDatatypeACL = 14,
    }
}
