using System;
using System.Windows.Forms;

namespace draderex.Menu.Core.Foundation
{
    /// <summary>
    /// Describes that the double click was performed on the title bar.
    /// </summary>
    public class NonClientDoubleClickEventArgs : EventArgs
    {
        private MouseButtons _button;
        private bool _handled;

        public NonClientDoubleClickEventArgs(MouseButtons button)
        {
            _button = button;
            _handled = false;
        }

        public MouseButtons Button
        {
            get { return _button; }
        }

        /// <summary>
        /// Starts false. A handler sets it to true to report that it processed the double click.
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }
    }
}
