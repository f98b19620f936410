namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Interface to the plug-in that is responsible for visualization
    /// of the IToolbarsManager control.
    /// </summary>
    /// <remarks>
    /// This plug-in determines the look and feel for the IToolbarsManager
    /// e.g. for visualization of the menu.
    /// </remarks>
    public interface IVisualization : IPlugIn
    {
        /// <summary>
        /// Setting this changes the style used to draw the toolbars.
        /// </summary>
        VisualizationStyle VisualizationStyle { get; set; }
    }

    public enum VisualizationStyle
    {
        /// <summary>
        /// The TerminalServer values are separate styles, apart from the Office and Visual Studio
        /// ones.
        /// </summary>
        TerminalServer,
        TerminalServerXP,
        Office2000,
        OfficeXP,
        Office2003,
        VisualStudio2005,
        Office2007,
        System,
        Standard,
        Inside,
        Outlook2000,
        Outlook2003,
        IE6,
        APX_2003,
        APX_2005,
        APX_2010,
        AAI_MDI,
        DRADEREX_MDI_000,
        DRADEREX_MDI_005,
        TerminalNoAdvancedColorAndTransparency,
        TerminalWithAdvancedColorsAndTransparency,
        NonTerminalWithAdvancedColorsAndTransparency,
        VS2005,
        VS2008,
        VS2010,
        VS2012,
        VS2013,
        Perpetual24,
        Perpetual32,
        Persistent24,
        Persistent32,
        Recycle32,
        Unchanged,
        /// <summary>
        /// Default is an alias with the same value as VisualStudio2005, so converting it to text
        /// yields either name.
        /// </summary>
        Default = VisualStudio2005,
    }
}
