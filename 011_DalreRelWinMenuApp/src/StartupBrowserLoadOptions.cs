/*
 * Lists the startup load choices; LastService and LastWorkspace both equal 2, so they compare
 * equal.
 */
namespace DalreRel.Win.MenuApp
{
    public enum StartupBrowserLoadOptions
    {
        None = 0,
        StartPage = 1,
        LastService = 2,
        LastWorkspace = 2,
        WorkspaceFromFile = 3
    };
}
