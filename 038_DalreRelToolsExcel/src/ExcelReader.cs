/*
 * Declares a class with no fields or logic, only an empty parameterless constructor.
 */
namespace DalreRel.Tools.Excel
{
    public class ExcelReader
    {
        public ExcelReader() { }
    }
}
