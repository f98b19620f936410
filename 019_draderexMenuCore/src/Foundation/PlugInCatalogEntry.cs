using System;

using draderex.Menu.Core.Interfaces;


namespace draderex.Menu.Core.Foundation
{
   /// <summary>
   /// A plain data holder for one plugin declaration, filled in by the file-system and registry
   /// catalogs. The Min and Max versions are null when not declared, and null means that check is
   /// skipped. Every property is virtual, so subclasses can override any value.
   /// </summary>
   internal class PlugInCatalogEntry : IPlugInCatalogEntry
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="PlugInCatalogEntry"/> class.
      /// </summary>
      public PlugInCatalogEntry()
      { }


      /// <summary>
      /// Gets or sets the name of the plugin.
      /// </summary>
      /// <value>The name of the plugin.</value>
      public virtual string Name { get; set; }


      /// <summary>
      /// Gets or sets the name of the type that implements the <see cref="draderex.Menu.Core.Interfaces.IPlugIn"/> interface.
      /// </summary>
      /// <value>The name of the type being a <see cref="IPlugIn"/>.</value>
      public virtual string TypeName { get; set; }


      /// <summary>
      /// Gets or sets the name of the file containing the assembly.
      /// </summary>
      /// <value>The name of the assembly file.</value>
      public virtual string AssemblyFile { get; set; }


      /// <summary>
      /// Gets or sets the expected client interface version.
      /// </summary>
      /// <value>The interface version.</value>
      public virtual Version InterfaceVersion { get; set; }


      /// <summary>
      /// Gets or sets the name of the catalog.
      /// </summary>
      /// <value>The name of the catalog.</value>
      public virtual string CatalogName { get; set; }


      /// <summary>
      /// Specifies the priority of the PlugIn's during its load.
      /// </summary>
      /// <value><c>The load priority</c>.</value>
      public virtual int LoadPriority { get; set; }


      /// <summary>
      /// Specifies whether the PlugIn is only used for requirement checks or whether the PlugIn
      /// is actually loaded.
      /// </summary>
      /// <value><c>true</c> if only used for requirement checks, otherwise <c>false</c>.</value>
      public virtual bool RequirementsCheckOnly { get; set; }


      /// <summary>
      /// Specifies the minimum required version of draderex.
      /// </summary>
      /// <value>The minimum required version of draderex, or <c>null</c>.</value>
      /// <remarks>
      /// Specify <c>null</c> to not check this requirement.
      /// </remarks>
      public virtual Version MinDraderexVersion { get; set; }


      /// <summary>
      /// Specifies the maximum required version of draderex.
      /// </summary>
      /// <value>The maximum required version of draderex, or <c>null</c>.</value>
      /// <remarks>
      /// Specify <c>null</c> to not check this requirement.
      /// </remarks>
      public virtual Version MaxDraderexVersion { get; set; }


      /// <summary>
      /// Specifies the minimum required client version.
      /// </summary>
      /// <value>
      /// The minimum required client version, or <c>null</c>.
      /// </value>
      /// <remarks>
      /// Specify <c>null</c> to not check this requirement.
      /// </remarks>
      public virtual Version MinClientVersion { get; set; }


      /// <summary>
      /// Specifies the maximum required client version.
      /// </summary>
      /// <value>
      /// The maximum required client version, or <c>null</c>.
      /// </value>
      /// <remarks>
      /// Specify <c>null</c> to not check this requirement.
      /// </remarks>
      public virtual Version MaxClientVersion { get; set; }


      /// <summary>
      /// Specifies the minimum required operating system version.
      /// </summary>
      /// <value>
      /// The minimum required operating system version, or <c>null</c>.
      /// </value>
      /// <remarks>
      /// Specify <c>null</c> to not check this requirement.
      /// </remarks>
      public virtual Version MinOSVersion { get; set; }


      /// <summary>
      /// Specifies the maximum required operating system version.
      /// </summary>
      /// <value>
      /// The maximum required operating system version, or <c>null</c>.
      /// </value>
      /// <remarks>
      /// Specify <c>null</c> to not check this requirement.
      /// </remarks>
      public virtual Version MaxOSVersion { get; set; }


      /// <summary>
      /// Specifies the minimum required .NET Framework version.
      /// </summary>
      /// <value>
      /// The minimum required .NET Framework version, or <c>null</c>.
      /// </value>
      /// <remarks>
      /// Specify <c>null</c> to not check this requirement.
      /// </remarks>
      public virtual Version MinNetFxVersion { get; set; }


      /// <summary>
      /// Specifies the maximum required .NET Framework version.
      /// </summary>
      /// <value>
      /// The maximum required .NET Framework version, or <c>null</c>.
      /// </value>
      /// <remarks>
      /// Specify <c>null</c> to not check this requirement.
      /// </remarks>
      public virtual Version MaxNetFxVersion { get; set; }


      /// <summary>
      /// Specifies a semicolon separated list of directories to be added to the search path
      /// of the PlugIn.
      /// </summary>
      /// <value>The PlugIn's search path.</value>
      public virtual string SearchPath { get; set; }


      /// <summary>
      /// Specifies whether load errors are to be suppressed for this PlugIn.
      /// </summary>
      /// <value><c>true</c> if load errors are suppressed, otherwise <c>false</c>.</value>
      public virtual bool SuppressLoadErrors { get; set; }


      /// <summary>
      /// Specifies whether Administrator privileges are required by this PlugIn.
      /// </summary>
      /// <value><c>true</c> if Administrator privileges are required, otherwise <c>false</c>.</value>
      public virtual bool AdministratorRequired { get; set; }


      /// <summary>
      /// Specifies whether a development agent is required by this PlugIn.
      /// </summary>
      /// <value><c>true</c> if a development agent is required, otherwise <c>false</c>.</value>
      public virtual bool DevelopmentRequired { get; set; }


      /// <summary>
      /// Specifies whether presentation mode is required by this PlugIn.
      /// </summary>
      /// <value><c>true</c> if presentation mode is required, otherwise <c>false</c>.</value>
      public virtual bool PresentationRequired { get; set; }


      /// <summary>
      /// Specifies whether profiling mode is required by this PlugIn.
      /// </summary>
      /// <value><c>true</c> if profiling mode is required, otherwise <c>false</c>.</value>
      public virtual bool ProFileRequired { get; set; }


      /// <summary>
      /// Specifies whether the prerequisites are to be evaluated to make the PlugIn
      /// available or make it not available.
      /// </summary>
      /// <value>The prerequisites mode.</value>
      public virtual string PrerequisitesMode { get; set; }


      /// <summary>
      /// Specifies the condition to be evaluated by the prerequisites.
      /// </summary>
      /// <value>The condition.</value>
      public virtual string PrerequisitesCondition { get; set; }


      /// <summary>
      /// Specifies whether the configuration parameters are to be evaluated to make the PlugIn
      /// available or make it not available.
      /// </summary>
      /// <value>The configuration parameters mode.</value>
      public virtual string ConfigParamsMode { get; set; }


      /// <summary>
      /// Specifies the condition to be evaluated by the configuration parameters.
      /// </summary>
      /// <value>The condition.</value>
      public virtual string ConfigParamsCondition { get; set; }


      /// <summary>
      /// Specifies whether an error is shown in case of invalid interface version.
      /// </summary>
      /// <value>
      /// <c>true</c> if error is shown, otherwise <c>false</c>.
      /// </value>
      public virtual bool ShowInterfaceVersionError { get; set; }


      /// <summary>
      /// Specifies an optional interface version error message.
      /// </summary>
      /// <value>The error message, or <c>null</c> if no additional error message is used.</value>
      public virtual string InterfaceVersionErrorMessage { get; set; }


      /// <summary>
      /// Specifies whether an error is shown in case of failed client version check.
      /// </summary>
      /// <value>
      /// <c>true</c> if error is shown, otherwise <c>false</c>.
      /// </value>
      public virtual bool ShowClientVersionError { get; set; }


      /// <summary>
      /// Specifies an optional client version error message.
      /// </summary>
      /// <value>The error message, or <c>null</c> if no additional error message is used.</value>
      public virtual string ClientVersionErrorMessage { get; set; }


      /// <summary>
      /// Specifies whether an error is shown in case of failed OS version check.
      /// </summary>
      /// <value>
      /// <c>true</c> if error is shown, otherwise <c>false</c>.
      /// </value>
      public virtual bool ShowOSVersionError { get; set; }


      /// <summary>
      /// Specifies an optional OS version error message.
      /// </summary>
      /// <value>The error message, or <c>null</c> if no additional error message is used.</value>
      public virtual string OSVersionErrorMessage { get; set; }


      /// <summary>
      /// Specifies whether an error is shown in case of failed .NET Framework version check.
      /// </summary>
      /// <value>
      /// <c>true</c> if error is shown, otherwise <c>false</c>.
      /// </value>
      public virtual bool ShowNetFxVersionError { get; set; }


      /// <summary>
      /// Specifies an optional .NET Framework version error message.
      /// </summary>
      /// <value>The error message, or <c>null</c> if no additional error message is used.</value>
      public virtual string NetFxVersionErrorMessage { get; set; }
   }
}
