/*
 * Fetches a bitmap from the plug-in resources under the key resourceName + suffix, in the
 * resources' culture; a missing key gives null.
 */
using System.Drawing;

namespace DalreRel.Win.MenuApp.PlugIns
{
    /// <summary>
    /// 
    /// </summary>
    internal static class Helper
    {
        internal static Bitmap GetBitmapByString(string resourceName, string suffix) {
            object resourceObject = global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.ResourceManager.GetObject(resourceName + suffix, global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.Culture);
            return ((Bitmap)(resourceObject));
        }
    }
}
