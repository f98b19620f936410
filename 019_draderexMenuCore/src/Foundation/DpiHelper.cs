/*
 * Works out a display scale factor from the screen's vertical logical DPI relative to 96, then
 * uses it to resize bitmaps or to pick one of three icon pixel sizes. GetDisplayScaleFactor is the
 * common source: DpiScaleBitmap calls it directly, while GetImagePixelsByScaleFactor takes its
 * result as an argument. The factor is read from the whole-screen device context on every call, so
 * nothing is cached.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Gdi32 = syneNor.Win32.Interop.Gdi32;
using User32 = syneNor.Win32.Interop.User32;

namespace draderex.Menu.Core.Foundation
{
    public static class DpiHelper
    {
        /// <summary>
        /// Divides LOGPIXELSY of the screen device context by 96, so 144 DPI gives 1.5 and 120 DPI
        /// gives 1.25. Any exception from the native calls yields 1.
        /// </summary>
        public static float GetDisplayScaleFactor(IntPtr windowHandle = default(IntPtr))
        {
            try
            {
                var hDc = User32.UnsafeNativeMethods.GetDC(IntPtr.Zero);

                var logPixels = Gdi32.UnsafeNativeMethods.GetDeviceCaps(hDc, Gdi32.UnsafeNativeMethods.DEVICE_CAPS_FLAGS.LOGPIXELSY);

                // The screen device context is released before returning, so repeated calls do not
                // hold device contexts.
                User32.UnsafeNativeMethods.ReleaseDC(IntPtr.Zero, hDc);

                return logPixels / 96f;
            }
            catch
            {
                return 1f;
            }
        }

        public static Bitmap DpiScaleBitmap(Bitmap bmp, IntPtr windowHandle = default(IntPtr))
        {
            var displayScaleFactor = GetDisplayScaleFactor(windowHandle);
            // At exactly 1 the caller gets back the same Bitmap instance, not a copy, so callers
            // must not assume they own a separate image.
            if (displayScaleFactor == 1f)
            {
                return bmp;
            }

            // Sizes are truncated: a 16x16 bitmap at 1.25 becomes 20x20, and at 1.5 becomes 24x24.
            var destWidth = (int)(bmp.Width * displayScaleFactor);
            var destHeight = (int)(bmp.Height * displayScaleFactor);

            var scaledBitmap = new Bitmap(destWidth, destHeight);
            using (var g = Graphics.FromImage(scaledBitmap))
            {
                g.DrawImage(bmp, 0, 0, destWidth, destHeight);
            }

            bmp = scaledBitmap;

            return bmp;
        }

        public static ImagePixelsEnum GetImagePixelsByScaleFactor(float displayScaleFactor)
        {
            // The factor is turned into a whole percentage: 1.5 gives 150, which maps to Size24.
            // The checks run in order, so 125 maps to Size16 and 175 maps to Size24.
            var pos = (int)(displayScaleFactor * 100);

            switch (pos)
            {
                case var _ when pos <= 125:
                    {
                        return ImagePixelsEnum.Size16;
                    }
                case var _ when pos > 125 && pos <= 175:
                    {
                        return ImagePixelsEnum.Size24;
                    }
                case var _ when pos >= 175:
                    {
                        return ImagePixelsEnum.Size32;
                    }
                default:
                    {
                        return ImagePixelsEnum.Size16;
                    }
            }
        }

        /// <summary>
        /// Each group of names are aliases for the same three values, and each value equals its
        /// pixel size.
        /// </summary>
        public enum ImagePixelsEnum
        {
            Size16 = 16,
            Size24 = 24,
            Size32 = 32,
            Pixels16 = Size16,
            Pixels24 = Size24,
            Pixels32 = Size32,
            _16 = Size16,
            _24 = Size24,
            _32 = Size32,
        }
    }
}
