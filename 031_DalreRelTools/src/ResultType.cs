/*
 * Severity levels for a Result, numbered from one, so the default value zero matches no named
 * level.
 */
namespace DalreRel.Tools
{
    public enum ResultType
    {
        Info = 1,
        Warning = 2,
        Error = 3,
    }
}
