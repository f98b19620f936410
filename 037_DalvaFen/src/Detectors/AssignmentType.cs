/*
 * Records whether something was found installed per user, per machine, or not at all.
 */
namespace DalvaFen.Detectors
{
    public enum AssignmentType
    {
        PerUser,
        PerMachine,
        NotDetected
    }
}
