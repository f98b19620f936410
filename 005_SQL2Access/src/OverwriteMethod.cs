/*
 * Lists four ways to treat an existing destination table. Overwrite and Truncate make
 * DtsDataPumpTask pass true to Scripting.GetCommonColumns.
 */
namespace SQL2Access
{
    public enum OverwriteMethod
    {
        Nothing,
        Overwrite,
        Truncate,
        Drop
    } ;
}
