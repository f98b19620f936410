/*
 * Lists the settings-load choices; Default and UseLastSession both equal 0, so they compare equal.
 */
namespace DalreRel.Win.MenuApp.Plugins
{
    public enum SettingsLoadState
    {
        Default = 0,
        UseLastSession = 0,
        ResetToDefault = 1,
        AlwaysUseDefault = 2
    };
}
