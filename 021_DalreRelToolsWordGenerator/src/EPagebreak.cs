namespace DalreRel.Tools.Word.Generator
{
    /// <summary>Defines where a page break is placed around an attached file; the member names are the xml values</summary>
    public enum EPagebreak
    {
        none,
        before,
        after
    }
}
