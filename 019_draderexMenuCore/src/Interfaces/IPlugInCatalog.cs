/*
 * Internal source of plug-in catalog entries, returned together by GetPlugInInfos.
 */
using System.Collections.Generic;

namespace draderex.Menu.Core.Interfaces
{
    internal interface IPlugInCatalog
    {
        ICollection<IPlugInCatalogEntry> GetPlugInInfos();
    }
}
