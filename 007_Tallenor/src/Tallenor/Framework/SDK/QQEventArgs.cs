/*
 * Base class for every event data type here; all of them inherit its single Cancel flag, which any
 * handler of an event may read or write.
 */
using System;

namespace Tallenor.Framework.SDK
{
    public class QQEventArgs : EventArgs
    {
        // Fields
        private bool _cancel;

        // Methods
        public QQEventArgs()
        {
            this.Cancel = false;
        }

        // Properties
        public bool Cancel
        {
            get
            {
                return this._cancel;
            }
            // The setter accepts any value, so a later handler can set Cancel back to false after
            // an earlier one set it to true.
            set
            {
                this._cancel = value;
            }
        }
    }
}
