/*
 * Read-only description of one plug-in in a catalog. It covers the type and assembly to load, a
 * load priority, version bounds for the environment, requirement flags, prerequisite and parameter
 * conditions, and version error settings.
 */
using System;

namespace draderex.Menu.Core.Interfaces
{
    internal interface IPlugInCatalogEntry
    {
        #region Properties

        string Name { get; }
        string TypeName { get; }
        string AssemblyFile { get; }
        /// <summary>
        /// Typed as System.Version, so it can be compared directly with the Min/Max bounds below.
        /// </summary>
        Version InterfaceVersion { get; }
        string CatalogName { get; }
        int LoadPriority { get; }

        bool RequirementsCheckOnly { get; }
        /// <summary>
        /// Each Min/Max pair bounds one environment version: DRADEREX, client, operating system and
        /// .NET Framework.
        /// </summary>
        Version MinDraderexVersion { get; }
        Version MaxDraderexVersion { get; }
        Version MinClientVersion { get; }
        Version MaxClientVersion { get; }
        Version MinOSVersion { get; }
        Version MaxOSVersion { get; }
        Version MinNetFxVersion { get; }
        Version MaxNetFxVersion { get; }

        /// <summary>
        /// Mode and condition values are plain strings, so this interface does not check their
        /// values.
        /// </summary>
        string SearchPath { get; }
        bool SuppressLoadErrors { get; }
        bool AdministratorRequired { get; }
        bool DevelopmentRequired { get; }
        bool PresentationRequired { get; }
        bool ProFileRequired { get; }
        string PrerequisitesMode { get; }
        string PrerequisitesCondition { get; }
        string ConfigParamsMode { get; }
        string ConfigParamsCondition { get; }

        /// <summary>
        /// Each check below pairs a Show flag with a message string: interface, client, operating
        /// system and .NET Framework. DRADEREX version has no such pair.
        /// </summary>
        bool ShowInterfaceVersionError { get; }
        string InterfaceVersionErrorMessage { get; }

        bool ShowClientVersionError { get; }
        string ClientVersionErrorMessage { get; }

        bool ShowOSVersionError { get; }
        string OSVersionErrorMessage { get; }

        bool ShowNetFxVersionError { get; }
        string NetFxVersionErrorMessage { get; }

        #endregion
    }
}
