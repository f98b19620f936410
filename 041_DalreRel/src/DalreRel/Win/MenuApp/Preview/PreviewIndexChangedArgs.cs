/*
 * Event data carrying one integer index, set once in the constructor and exposed read-only
 * afterwards.
 */
using System;

namespace DalreRel.Win.MenuApp.Preview
{
    public class PreviewIndexChangedArgs : EventArgs
    {
        private int _newIndex;

        public PreviewIndexChangedArgs(int newIndex)
        {
            // Any int is stored as given, including negative values, because no range check is
            // made.
            this._newIndex = newIndex;
        }

        public int NewIndex
        {
            get
            {
                return this._newIndex;
            }
        }
    }
}
