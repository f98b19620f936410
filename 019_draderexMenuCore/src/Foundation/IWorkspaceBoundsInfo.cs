/*
 * Exposes workspace layout data to COM: RectangleWrapper surfaces a rectangle's position and size
 * as read-only integers, and WorkspaceBoundsInfo bundles two such rectangles with a floating flag
 * and a tab group string.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace draderex.Menu.Core.Foundation
{
  [ComVisible(true)]
  public class RectangleWrapper
  {
    /// <summary>
    /// Rectangle is a struct, so this is a copy and later changes to the caller's rectangle are not
    /// seen.
    /// </summary>
    Rectangle _rect;

    public RectangleWrapper(Rectangle rect)
    {
      _rect = rect;
    }

    public int X
    {
      get { return _rect.X; }
    }

    public int Y
    {
      get { return _rect.Y; }
    }

    public int Width
    {
      get { return _rect.Width; }
    }

    public int Height
    {
      get { return _rect.Height; }
    }
  }

  [ComVisible(true)]
  public class WorkspaceBoundsInfo
  {
    public bool IsBrowserFloating { get; set; }
    public String TabGroup { get; set; }
    public RectangleWrapper WorkspaceBounds { get; set; }
    public RectangleWrapper ClientBounds { get; set; }
  }
}
