/*
 * Numbers the generator's results by severity: errors from 100, warnings from 200, and one info
 * code at 300.
 */
namespace DalreRel.Tools.Word.Generator
{
    /// <summary>Defines the codes of the generator results</summary>
    public enum EResultCodes
    {
        /// <summary>
        /// The hundreds digit marks the group, e.g. WarningUnknownPlaceholder 204 / 100 gives 2, a
        /// warning.
        /// </summary>
        ErrorProcessing = 100,
        ErrorData = 101,
        ErrorMissingData = 102,
        ErrorMissingTemplate = 103,
        ErrorCreateOutput = 104,
        WarningUnknownParameterValue = 200,
        WarningUnknownParameter = 201,
        WarningParameterSyntax = 202,
        WarningNestedTable = 203,
        WarningUnknownPlaceholder = 204,
        WarningMissingTable = 205,
        WarningMissingFile = 206,
        WarningMissingImage = 207,
        InfoSuppressedRow = 300
    }
}
