// Stand-in for the M-Files API (MFilesAPI type library b9c079aa-92dd-4fb4-a0e0-aa3198955b45): the enums that
// draderex.DMS.MFiles uses, moved here from its decompiled interop copies (013 src/MFilesAPI) without
// [TypeIdentifier], and the built-in ids it names. Only the members the project calls.

namespace MFilesAPI
{
    /// <summary>
    /// Names and values must match the library type.
    /// </summary>
    public enum MFAuthType
    {
        MFAuthTypeUnknown = 0,
        
        MFAuthTypeLoggedOnWindowsUser = 1,
        
        MFAuthTypeSpecificWindowsUser = 2,
        
        MFAuthTypeSpecificMFilesUser = 3,
    }
}

namespace MFilesAPI
{
    /// <summary>
    /// Numbering starts at 1; 16 and 17 test bits, not equality.
    /// </summary>
    public enum MFConditionType
    {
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
        
        MFConditionTypeContainsAnyBitwise = 16,
        
        MFConditionTypeDoesNotContainAnyBitwise = 17,
    }
}

namespace MFilesAPI
{
    /// <summary>
    /// Value 4 is not defined here; values must match the library ids exactly.
    /// </summary>
    public enum MFDataType
    {
        MFDatatypeUninitialized = 0,
        
        MFDatatypeText = 1,
        
        MFDatatypeInteger = 2,
        
        MFDatatypeFloating = 3,
        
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

namespace MFilesAPI
{
    /// <summary>
    /// Values match the library enum; None is the default used by SearchForValueListItemsEx.
    /// </summary>
    public enum MFExternalDBRefreshType
    {
        MFExternalDBRefreshTypeNone = 0,
        
        MFExternalDBRefreshTypeQuick = 1,
        
        MFExternalDBRefreshTypeFull = 2,
    }
}

namespace MFilesAPI
{
    /// <summary>
    /// Bit flags meant to be combined with OR, e.g. 268435456 | 536870912 searches both metadata
    /// and file data.
    /// </summary>
    public enum MFFullTextSearchFlags
    {
        MFFullTextSearchFlagsNone = 0,

        MFFullTextSearchFlagsStemming = 4,

        MFFullTextSearchFlagsTypeAllWords = 131072,

        MFFullTextSearchFlagsTypeAnyWords = 262144,

        MFFullTextSearchFlagsLookInMetaData = 268435456,

        MFFullTextSearchFlagsLookInFileData = 536870912,
    }
}

namespace MFilesAPI
{
    /// <summary>
    /// Passed to GetHistoryEx; Relaxed sets no ordering of the versions.
    /// </summary>
    public enum MFHistoryRetrievalMode
    {
        MFHistoryRetrievalRelaxed = 0,
        
        MFHistoryRetrievalAscending = 1,
        
        MFHistoryRetrievalDescending = 2,
    }
}

namespace MFilesAPI
{
    /// <summary>
    /// Values must stay as in the library, since they are passed across COM as integers.
    /// </summary>
    public enum MFLatestSpecificBehavior
    {
        MFLatestSpecificBehaviorNormal = 0,
        
        MFLatestSpecificBehaviorSpecific = 1,
        
        MFLatestSpecificBehaviorLatest = 2,
        
        MFLatestSpecificBehaviorAutomatic = 3,
    }
}

namespace MFilesAPI
{
    /// <summary>
    /// Passed as Mode to ShowPrefilledNewObjectWindow; values must match the library.
    /// </summary>
    public enum MFObjectWindowMode
    {
        MFObjectWindowModeInsert = 0,
        
        MFObjectWindowModeInsertSourceFiles = 1,
        
        MFObjectWindowModeInsertSaveAsType = 2,
        
        MFObjectWindowModeEdit = 3,
        
        MFObjectWindowModeEditApplicationModal = 4,
    }
}

namespace MFilesAPI
{
    /// <summary>
    /// Values must match the library enum, since they cross COM as integers.
    /// </summary>
    public enum MFParentChildBehavior
    {
        MFParentChildBehaviorNone = 0,
        
        MFParentChildBehaviorIncludeChildValues = 1,
        
        MFParentChildBehaviorIncludeParentValues = 2,
    }
}

namespace MFilesAPI
{
    /// <summary>
    /// Bit flags combined with OR; 8 and 32 are not defined here.
    /// </summary>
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

namespace MFilesAPI
{
    /// <summary>
    /// Numbering starts at 0 and runs gapless to 15; values must match the library.
    /// </summary>
    public enum MFStatusType
    {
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

namespace MFilesAPI
{
    /// <summary>
    /// Numbering starts at 1, not 0; values must match the library ids.
    /// </summary>
    public enum MFValueListItemPropertyDef
    {
        MFValueListItemPropertyDefID = 1,
        
        MFValueListItemPropertyDefName = 2,
        
        MFValueListItemPropertyDefOwner = 3,
        
        MFValueListItemPropertyDefParent = 4,
        
        MFValueListItemPropertyDefDeleted = 5,
        
        MFValueListItemPropertyDefObjectType = 6,
        
        MFValueListItemPropertyDefExtID = 7,
    }
}
