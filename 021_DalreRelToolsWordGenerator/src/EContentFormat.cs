namespace DalreRel.Tools.Word.Generator
{
    /// <summary>Defines the content format of a text or image value; the member names are the xml values</summary>
    public enum EContentFormat
    {
        plain,
        rtf
    }
}
