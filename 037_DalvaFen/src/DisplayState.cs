/*
 * Display status levels, including three event-log severities for information, warning and error.
 */
namespace DalvaFen
{
    public enum DisplayState
    {
        Ok,
        NotAvailable,
        Warning,

        EventLogInformation,
        EventLogWarning,
        EventLogError
    }
}
