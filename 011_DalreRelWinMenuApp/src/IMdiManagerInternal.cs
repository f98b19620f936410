/*
 * An internal contract for updating the maximized tab-group state and for closing inactive
 * windows.
 */
namespace DalreRel.Win.MenuApp
{
    internal interface IMdiManagerInternal
    {
        void UpdateMaximizeActiveTabGroupState();
        void CloseInactiveWindows();

        bool HasInactiveWindows { get; }
    }
}
