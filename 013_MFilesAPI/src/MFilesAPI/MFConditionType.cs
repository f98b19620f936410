/*
 * Embedded interop enum, matched to its type-library counterpart by the scope GUID and name in
 * TypeIdentifierAttribute, with seventeen members numbered contiguously from 1 to 17. Most members
 * come in pairs where the even value negates the odd one before it, for example 7 and 8, or 13 and
 * 14.
 */
namespace MFilesAPI
{
    [System.Runtime.InteropServices.TypeIdentifierAttribute(@"b9c079aa-92dd-4fb4-a0e0-aa3198955b45", @"MFilesAPI.MFConditionType")]
    public enum MFConditionType
    {
        /// <summary>
        /// Numbering starts at 1, so default(MFConditionType), which is 0, matches no named member.
        /// </summary>
        MFConditionTypeEqual = 1,
        
        MFConditionTypeNotEqual = 2,
        
        MFConditionTypeGreaterThan = 3,
        
        MFConditionTypeLessThan = 4,
        
        MFConditionTypeGreaterThanOrEqual = 5,
        
        MFConditionTypeLessThanOrEqual = 6,
        
        MFConditionTypeContains = 7,
        
        MFConditionTypeDoesNotContain = 8,
        
        MFConditionTypeStartsWith = 9,
        
        MFConditionTypeDoesNotStartWith = 10,
        
        MFConditionTypeMatchesWildcardPattern = 11,
        
        MFConditionTypeDoesNotMatchWildcardPattern = 12,
        
        MFConditionTypeIsMissing = 13,
        
        MFConditionTypeIsNotMissing = 14,
        
        MFConditionTypeStartsWithAtWordBoundary = 15,
        
        /// <summary>
        /// 16 and 17 are ordinary sequential values like the others, not single-bit flags.
        /// </summary>
        MFConditionTypeContainsAnyBitwise = 16,
        
        MFConditionTypeDoesNotContainAnyBitwise = 17,
    }
}
