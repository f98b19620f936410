/*
 * Extension methods for WPF elements that scale an element through a layout transform and pick
 * text and pixel-snapping settings to suit the zoom factor. They also force one binding to refresh
 * in either direction. Zoom sets the transform first and then calls SetRenderDefaults with the
 * same factor, so rendering always matches the applied scale.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace draderex.RemoteClient
{
    public static class FrameworkElementExtensions
    {
        public static void SetRenderDefaults(this FrameworkElement frameworkElement)
        {
            // Treats the element as unzoomed, taking the factor-1 branch: Display formatting,
            // ClearType text and pixel snapping.
            SetRenderDefaults(frameworkElement, 1);
        }

        public static void SetRenderDefaults(this FrameworkElement frameworkElement, double zoomFactor)
        {
            if (frameworkElement == null) throw new ArgumentNullException("frameworkElement");

            // Branches run from largest factor down, e.g. 1.2 fails here and lands in the next
            // branch, 0.8 lands in the last. A NaN factor fails every comparison and leaves the
            // element unchanged.
            if (zoomFactor > 1.4) // non-default zoom factor: Ensure clear/flat layout rendering
            {
                TextOptions.SetTextFormattingMode(frameworkElement, TextFormattingMode.Ideal);
                TextOptions.SetTextRenderingMode(frameworkElement, TextRenderingMode.ClearType); 
                TextBlock.SetFontFamily(frameworkElement, new FontFamily("Segoe UI"));

                // Above 1.4, pixel snapping is also turned off, unlike every other branch.
                frameworkElement.SnapsToDevicePixels = false;
                frameworkElement.UseLayoutRounding = false;
            }
            else if (zoomFactor > 1) // non-default zoom factor: Ensure clear/flat layout rendering
            {
                TextOptions.SetTextFormattingMode(frameworkElement, TextFormattingMode.Ideal);
                TextOptions.SetTextRenderingMode(frameworkElement, TextRenderingMode.ClearType);
                TextBlock.SetFontFamily(frameworkElement, new FontFamily("Segoe UI"));

                frameworkElement.SnapsToDevicePixels = true;
                frameworkElement.UseLayoutRounding = false;
            }
            else if (zoomFactor == 1) // default zoom factor: Ensure 100% display look
            {
                // Exact equality: only a factor of precisely 1 gets Display formatting, which
                // suits text drawn at its natural size.
                TextOptions.SetTextFormattingMode(frameworkElement, TextFormattingMode.Display);
                TextOptions.SetTextRenderingMode(frameworkElement, TextRenderingMode.ClearType);
                TextBlock.SetFontFamily(frameworkElement, new FontFamily("Segoe UI"));

                frameworkElement.SnapsToDevicePixels = true;
                frameworkElement.UseLayoutRounding = false;
            }
            else if (zoomFactor < 1) // non-default zoom factor: Ensure clear/flat layout rendering
            {
                TextOptions.SetTextFormattingMode(frameworkElement, TextFormattingMode.Ideal);
                // Below 1, text uses grayscale antialiasing instead of ClearType.
                TextOptions.SetTextRenderingMode(frameworkElement, TextRenderingMode.Grayscale);
                TextBlock.SetFontFamily(frameworkElement, new FontFamily("Segoe UI"));

                frameworkElement.SnapsToDevicePixels = true;
                frameworkElement.UseLayoutRounding = false;
            }
        }

        public static void Zoom(this FrameworkElement frameworkElement, double zoomFactor)
        {
            if (frameworkElement == null) throw new ArgumentNullException("frameworkElement");

            // A layout transform makes layout reserve the scaled size, e.g. factor 1.5 makes a
            // 200-pixel-wide element take 300 pixels.
            frameworkElement.LayoutTransform = new ScaleTransform { CenterX = 0, CenterY = 0, ScaleX = zoomFactor, ScaleY = zoomFactor };

            SetRenderDefaults(frameworkElement, zoomFactor);
        }

        /// <summary>
        /// Re-reads the bound source value into the given property; nothing happens if that
        /// property has no binding.
        /// </summary>
        public static void BindToView(this FrameworkElement frameworkElement, DependencyProperty property)
        {
            if (frameworkElement == null) throw new ArgumentNullException("frameworkElement");
            if (property == null) throw new ArgumentNullException("property");

            var bindingExpression = frameworkElement.GetBindingExpression(property);

            if (bindingExpression != null)
                bindingExpression.UpdateTarget();
        }

        /// <summary>
        /// Pushes the property's current value back to its bound source; nothing happens if that
        /// property has no binding.
        /// </summary>
        public static void BindToViewModel(this FrameworkElement frameworkElement, DependencyProperty property)
        {
            if (frameworkElement == null) throw new ArgumentNullException("frameworkElement");
            if (property == null) throw new ArgumentNullException("property");

            var bindingExpression = frameworkElement.GetBindingExpression(property);

            if (bindingExpression != null)
                bindingExpression.UpdateSource();
        }
    }
}
