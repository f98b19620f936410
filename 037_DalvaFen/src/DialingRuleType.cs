/*
 * Dialing rule categories numbered 0 to 2: same area, long distance and international.
 */
namespace DalvaFen
{
    public enum DialingRuleType
    {
        SameArea = 0,
        LongDistance = 1,
        International = 2
    }
}
