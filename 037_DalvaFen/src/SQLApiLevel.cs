/*
 * SQL API conformance levels 0 to 2, with -1 for an unknown level.
 */
namespace DalvaFen
{
    public enum SQLApiLevel
    {
        None = 0,
        LEVEL_1 = 1,
        LEVEL_2 = 2,

        Unknown = -1,
    }
}
