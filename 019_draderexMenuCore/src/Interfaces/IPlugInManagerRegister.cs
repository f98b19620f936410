/*
 * Plug-in that is handed the plug-in manager through one Register call.
 */
namespace draderex.Menu.Core.Interfaces
{
    public interface IPlugInManagerRegister : IPlugIn
    {
        void Register(IPlugInManager plugInManager);
    }
}
