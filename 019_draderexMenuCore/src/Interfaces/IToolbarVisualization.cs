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
        /// <summary>
        /// Default is an alias with the same value as VisualStudio2005, so converting it to text
        /// yields either name.
        /// </summary>
        Default = VisualStudio2005,
    }
}
