/*
 * Single-instance plug-in with a status text that can be read and set, plus Reset.
 */
namespace draderex.Menu.Core.Interfaces
{
        [PlugInSingleInstance]
    public interface IStatusBarProvider : IPlugIn
    {
        void Reset();

        string Text { get; set; }
    }
}
