/*
 * Outcome of a detection: unknown, installed, not installed, or an error.
 */
namespace DalvaFen.Detectors
{
    public enum DetectionState
    {
        Unknown,
        Installed,
        NotInstalled,
        Error
    }
}
