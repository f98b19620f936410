/*
 * Wraps MsiGetProductInfo and returns its raw code; value gets the text only when that code is 0,
 * else null.
 */
using System.Text;
using static syneNor.Win32.Interop.Msi;

namespace draderex.Menu.Core.Foundation
{
    public static class MsiHelper
    {
        public static int GetProductInfo(string productCode, string property, out string value)
        {
            int ret;
            StringBuilder sb = new StringBuilder(1024);
            int bufferLen = 512;
            // bufferLen is passed by ref because the API both reads and updates it.
            ret = UnsafeNativeMethods.MsiGetProductInfo(productCode, property, sb, ref bufferLen);
            if (ret == 0)
            {
                value = sb.ToString();
            }
            else
            {
                value = null;
            }
            return ret;
        }
    }
}
