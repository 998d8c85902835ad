/*
 * Event data carrying a field's index and its text; both are plain read-write properties with no
 * checks, set after construction.
 */
using System;

namespace sessioninterfaces.DiscoveryControls
{
    public class FieldChangedEventArgs : EventArgs
    {
        private int _fieldIndex;
        private string _fieldValue;

        public int FieldIndex
        {
            get { return _fieldIndex; }
            set { _fieldIndex = value; }
        }

        public string Text
        {
            get { return _fieldValue; }
            set { _fieldValue = value; }
        }
    }
}
