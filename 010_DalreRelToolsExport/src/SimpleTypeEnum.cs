/*
 * Fixed codes 1 to 3 for three value types; zero is unassigned.
 */
namespace DalreRel.Tools.Export
{
    public enum SimpleTypeEnum
    {
        Numeric = 1,
        AlphaNumeric = 2,
        Date = 3
    }
}
