/*
 * Holds a report's name, description and catalog path, and converts it field by field to and from
 * the report-service catalog item. A null input converts to null. ReportingServicesCore builds
 * these objects from search results and from a bare report path.
 */
namespace draderex.ReportingServices
{
    public class Report
    {
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string Path { get; private set; }

        /// <summary>
        /// Used only by the conversion operator below, which fills the properties through their
        /// private setters.
        /// </summary>
        private Report()
        { }

        internal Report(string name, string description, string path)
        {
            this.Name = name;
            this.Description = description;
            this.Path = path;
        }


        public static explicit operator Report(draderex.ReportingServices.ReportService.CatalogItem catalogItem)
        {
            if (catalogItem != null)
                return new Report()
                {
                    Name = catalogItem.Name,
                    Description = catalogItem.Description,
                    Path = catalogItem.Path,
                };
            else
                return null;
        }

        public static explicit operator draderex.ReportingServices.ReportService.CatalogItem(Report report)
        {
            if (report != null)
                return new draderex.ReportingServices.ReportService.CatalogItem()
                {
                    Name = report.Name,
                    Description = report.Description,
                    Path = report.Path,
                };
            else
                return null;
        }
    }
}
