namespace DalreRel.Tools.Export
{
    /// <summary>
    /// Base class for parameter structures used in creating GDPdU Xml Documents
    /// </summary>
    public class GDPdUBaseParameter
    {
    }
}
