namespace DalvaFen.Detectors
{
    /// <summary>
    /// Detects the AMSDCS feature of the client setup; it ships no component files of its own.
    /// </summary>
    public class AMSDCS : DRADEREXSimpleDetection
    {
        public AMSDCS()
            : base()
        {
            Name = "AMSDCS";
            Feature = "AMSDCS";
            KeyComponentCode = "{91C46813-D0DB-4EC5-98C4-420E8A858063}";
            Components = new DetectionFileInfo[0];
        }
    }
}
