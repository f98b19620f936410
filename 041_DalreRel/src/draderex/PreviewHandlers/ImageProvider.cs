using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace draderex.PreviewHandlers
{
    /// <summary>
    /// Thumbnails of files for the preview.
    /// </summary>
    public static class ImageProvider
    {
        /// <summary>
        /// Gives a thumbnail of the file that fits into size as a bitmap handle (isBitmapOrIcon true), or zero
        /// handles when the file is no image the system can read. The caller deletes the handle.
        /// </summary>
        public static void GetImageFromFile(string fileName, Size size, ref bool isBitmapOrIcon, ref IntPtr hBitmap, ref IntPtr hIcon)
        {
            Image image;
            try
            {
                image = Image.FromFile(fileName);
            }
            catch (OutOfMemoryException)
            {
                // not an image format: no thumbnail, as when no shell thumbnail provider is registered
                return;
            }
            using (image)
            {
                double scale = Math.Min(1.0, Math.Min((double)Math.Max(size.Width, 1) / image.Width, (double)Math.Max(size.Height, 1) / image.Height));
                using (Bitmap thumbnail = new Bitmap(Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale))))
                {
                    using (Graphics g = Graphics.FromImage(thumbnail))
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.DrawImage(image, 0, 0, thumbnail.Width, thumbnail.Height);
                    }
                    hBitmap = thumbnail.GetHbitmap();
                    isBitmapOrIcon = true;
                }
            }
        }
    }
}
