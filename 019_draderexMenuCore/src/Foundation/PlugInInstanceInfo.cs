using draderex.Menu.Core.Interfaces;


namespace draderex.Menu.Core.Foundation
{
   /// <summary>
   /// Holds information about a PlugIn instantiated in the client.
   /// </summary>
   internal class PlugInInstanceInfo : IPlugInInstanceInfo
   {
      /// <summary>
      /// Gets or sets the name of the plugin.
      /// </summary>
      /// <value>The name of the plugin.</value>
      public string Name { get; internal set; }


      /// <summary>
      /// Gets or sets the plugin instance implementing the <see cref="draderex.Menu.Core.Interfaces.IPlugIn"/> interface.
      /// </summary>
      /// <value>The instance implementing the <see cref="IPlugIn"/> interface.</value>
      public IPlugIn Instance { get; internal set; }


      /// <summary>
      /// Gets or sets the <see cref="IPlugInCatalogEntry"/> which has been used for loading the PlugIn.
      /// </summary>
      /// <value>The <see cref="IPlugInCatalogEntry"/>.</value>
      public IPlugInCatalogEntry CatalogEntry { get; internal set; }
   }
}
