/*
 * Contract for a generator, with three settable file properties, a Generate call returning bool,
 * and read-only Results.
 */
namespace DalreRel.Tools
{
    public interface IGenerator
    {
        bool Generate();
        string TemplateFile { get; set; }
        string DataFile { get; set; }
        string DestinationFile { get; set; }
        Result[] Results { get; }
    }
}
