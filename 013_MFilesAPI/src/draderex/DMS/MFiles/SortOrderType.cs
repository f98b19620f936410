/*
 * Two-member local enum where Ascending is 0, so it is the default value, and Descending is 1.
 */
using MFilesAPI;
using File = System.IO.File;

namespace draderex.DMS.MFiles
{
    public enum SortOrderType
    {
        SortOrderAscending = 0,
        SortOrderDescending = 1
    };
}
