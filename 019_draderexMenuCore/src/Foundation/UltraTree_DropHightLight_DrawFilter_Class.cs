using System;
using System.Drawing;

using Infragistics.Win;
using Infragistics.Win.UltraWinTree;

namespace draderex.Menu.Core.Foundation
{
    /// <summary>
    /// Draw filter of an UltraTree that shows where dragged items would be dropped: a highlight on
    /// the node, or a line above or below it.
    /// </summary>
    public class UltraTree_DropHightLight_DrawFilter_Class : IUIElementDrawFilter
    {
        UltraTreeNode _dropHightLightNode;
        DropLinePositions _dropLinePosition = DropLinePositions.None;

        public delegate void QueryStateAllowedForNodeEventHandler(object sender, QueryStateAllowedForNodeEventArgs e);

        public class QueryStateAllowedForNodeEventArgs : EventArgs
        {
            public UltraTreeNode Node { get; private set; }
            public DropLinePositions StatesAllowed { get; set; }

            public QueryStateAllowedForNodeEventArgs(UltraTreeNode node, DropLinePositions statesAllowed)
            {
                this.Node = node;
                this.StatesAllowed = statesAllowed;
            }
        }

        /// <summary>
        /// Raised when the highlight changes, so the tree can repaint.
        /// </summary>
        public event EventHandler Invalidate;

        /// <summary>
        /// Raised for each node under the pointer; all positions are allowed unless the handler
        /// restricts them.
        /// </summary>
        public event QueryStateAllowedForNodeEventHandler QueryStateAllowedForNode;

        /// <summary>
        /// Distance in pixels from the node's top or bottom edge within which the drop goes above
        /// or below the node instead of onto it.
        /// </summary>
        public int EdgeSensitivity { get; set; }

        public UltraTreeNode DropHightLightNode
        {
            get { return _dropHightLightNode; }
            set
            {
                if (_dropHightLightNode == value)
                    return;
                _dropHightLightNode = value;
                if (value == null)
                    _dropLinePosition = DropLinePositions.None;
                OnInvalidate();
            }
        }

        public DropLinePositions DropLinePosition
        {
            get { return _dropLinePosition; }
        }

        /// <summary>
        /// Sets the node under <paramref name="point"/> (tree client coordinates) and the drop
        /// position the point stands for.
        /// </summary>
        public void SetDropHighlightNode(UltraTreeNode node, Point point)
        {
            var e = new QueryStateAllowedForNodeEventArgs(node, DropLinePositions.All);
            if (QueryStateAllowedForNode != null)
                QueryStateAllowedForNode(this, e);

            DropLinePositions position;
            Rectangle bounds = node.Bounds;
            if ((e.StatesAllowed & DropLinePositions.AboveNode) != 0 && point.Y < bounds.Top + EdgeSensitivity)
                position = DropLinePositions.AboveNode;
            else if ((e.StatesAllowed & DropLinePositions.BelowNode) != 0 && point.Y >= bounds.Bottom - EdgeSensitivity)
                position = DropLinePositions.BelowNode;
            else if ((e.StatesAllowed & DropLinePositions.OnNode) != 0)
                position = DropLinePositions.OnNode;
            else if ((e.StatesAllowed & DropLinePositions.AboveNode) != 0 && point.Y < bounds.Top + bounds.Height / 2)
                position = DropLinePositions.AboveNode;
            else if ((e.StatesAllowed & DropLinePositions.BelowNode) != 0)
                position = DropLinePositions.BelowNode;
            else
                position = DropLinePositions.None;

            if (_dropHightLightNode != node || _dropLinePosition != position)
            {
                _dropHightLightNode = node;
                _dropLinePosition = position;
                OnInvalidate();
            }
        }

        public void ClearDropHighlight()
        {
            this.DropHightLightNode = null;
        }

        void OnInvalidate()
        {
            if (Invalidate != null)
                Invalidate(this, EventArgs.Empty);
        }

        #region IUIElementDrawFilter Members

        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            if (_dropHightLightNode != null && _dropLinePosition != DropLinePositions.None &&
                drawParams.Element.GetContext(typeof(UltraTreeNode)) == _dropHightLightNode)
                return DrawPhase.AfterDrawElement;
            return DrawPhase.None;
        }

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            Rectangle rect = drawParams.Element.Rect;
            switch (_dropLinePosition)
            {
                case DropLinePositions.OnNode:
                    using (var brush = new SolidBrush(Color.FromArgb(96, SystemColors.Highlight)))
                        drawParams.Graphics.FillRectangle(brush, rect);
                    break;
                case DropLinePositions.AboveNode:
                    using (var pen = new Pen(SystemColors.ControlText, 2))
                        drawParams.Graphics.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
                    break;
                case DropLinePositions.BelowNode:
                    using (var pen = new Pen(SystemColors.ControlText, 2))
                        drawParams.Graphics.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
                    break;
            }
            return false;
        }

        #endregion
    }
}
