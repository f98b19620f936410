/*
 * Draws a dark gray line through the middle of a SplitContainer's splitter bar, so it is meant to
 * be attached as that container's Paint handler.
 */
using System.Windows.Forms;
using System.Drawing;

namespace DalreRel.Tools.Misc
{
    public static class CustomPaint
    {
        public static void PaintSplitterWithHandle(object sender, PaintEventArgs p)
        {
            // Cast the sender object back to a SplitContainer     
            SplitContainer c = sender as SplitContainer;
            // Any other sender is ignored without drawing.
            if (c == null)
            {
                return;
            }

            if (c.Orientation == Orientation.Horizontal)
            {
                // The line sits at SplitterDistance plus half the splitter width, using integer
                // division: a distance of 100 and a width of 5 give 102, spanning the full width
                // or height.
                p.Graphics.DrawLine(Pens.DarkGray,
                    0,
                    c.SplitterDistance + c.SplitterWidth / 2,
                    c.Width,
                    c.SplitterDistance + c.SplitterWidth / 2);
            }
            else
            {
                p.Graphics.DrawLine(Pens.DarkGray,
                    c.SplitterDistance + c.SplitterWidth / 2,
                    0,
                    c.SplitterDistance + c.SplitterWidth / 2,
                    c.Height);
            }
        }
    }
}
