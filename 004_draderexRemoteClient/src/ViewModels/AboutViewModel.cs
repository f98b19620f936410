/*
 * Exposes the executing assembly's version as a property that a view can bind to.
 */
using System;
using System.Reflection;
using System.Windows;

namespace draderex.RemoteClient.ViewModels
{
    public class AboutViewModel
    {
        public Version ApplicationVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version;
            }
        }
    }
}
