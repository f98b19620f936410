/*
 * Sends navigation requests to a MetroFrame named "ContentFrame". The frame is found by a
 * depth-first search of the main window's visual tree and cached in a static field. Navigate
 * repeats the search while the cache is still empty. If no frame is found, the request is silently
 * dropped.
 */
using draderex.RemoteClient.UI.Controls;
using System;
using System.Windows;
using System.Windows.Media;

namespace draderex.RemoteClient
{
    public class NavigationService
    {
        private static MetroFrame mainFrame;

        /// <summary>
        /// All public members are static, and no code shown here creates an instance.
        /// </summary>
        private NavigationService()
        {
            // call mainframe
            _EnsureMainFrame();
        }

        /// <summary>
        /// Pre-order search: each child's name is tested before its subtree, and the first match
        /// wins. Children that are not FrameworkElements are skipped together with everything below
        /// them.
        /// </summary>
        private static FrameworkElement GetDescendantFromName(DependencyObject parent, string name)
        {
            var count = VisualTreeHelper.GetChildrenCount(parent);
            if (count < 1) return null;
            else
            {
                FrameworkElement leaf;
                for (var i = 0; i < count; i++)
                {
                    leaf = VisualTreeHelper.GetChild(parent, i) as FrameworkElement;
                    if (leaf != null)
                    {
                        if (leaf.Name == name) return leaf;

                        leaf = GetDescendantFromName(leaf, name);
                        if (leaf != null) return leaf;
                    }
                }
            }
            return null;
        }

        private static void _EnsureMainFrame()
        {
            if (mainFrame == null)
            {
                // If the visual tree is not built yet, or the match is not a MetroFrame, the field
                // stays null and the search runs again on the next call.
                mainFrame = GetDescendantFromName(Application.Current.MainWindow, "ContentFrame") as MetroFrame;
            }
        }

        /// <summary>
        /// Navigates mainframe to given target
        /// </summary>
        public static void Navigate(Uri newUrl)
        {
            _EnsureMainFrame();

            if (mainFrame != null)
            {
                mainFrame.Source = newUrl;
            }
        }
    }
}
