/*
 * Single-instance plug-in that looks up, registers and unregisters plug-ins by interface type.
 * Because it inherits IPlugInShutdown, it also takes part in shutdown.
 */
using System.Collections.Generic;

namespace draderex.Menu.Core.Interfaces
{
    [PlugInSingleInstance]
    public interface IPlugInManager : IPlugIn, IPlugInShutdown
    {
        #region Plug-ins

        /// <summary>
        /// GetPlugIns returns an array and GetPlugIn a single instance. The constraint limits the
        /// type argument to reference types that implement IPlugIn.
        /// </summary>
        PlugIn[] GetPlugIns<PlugIn>() where PlugIn : class, IPlugIn;

        PlugIn GetPlugIn<PlugIn>() where PlugIn : class, IPlugIn;

        void RegisterPlugIn(IPlugIn plugIn);

        void UnregisterPlugIn(IPlugIn plugIn);
        #endregion

        /// <summary>
        /// The false argument makes use of this property a compiler warning, not an error.
        /// </summary>
        [System.Obsolete("Use SupportedInterfaceVersionMin and SupportedInterfaceVersionMax instead.", false)]
        ICollection<System.Version> SupportedInterfaceVersions { get; }

        bool Initialized { get; }
        System.Version SupportedInterfaceVersionMin { get; }
        System.Version SupportedInterfaceVersionMax { get; }
    }
}
