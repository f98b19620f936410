/*
 * Links a named plug-in instance to the catalog entry that describes it.
 */
namespace draderex.Menu.Core.Interfaces
{
    internal interface IPlugInInstanceInfo
    {
        string Name { get; }
        IPlugIn Instance { get; }
        IPlugInCatalogEntry CatalogEntry { get; }
    }
}
