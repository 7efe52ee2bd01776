/*
 * Holds a byte Type, two uint values (ExternalId and QQ) and a Message string, on top of the
 * inherited Cancel flag. Each property is a plain get and set over its own field, with no checks
 * or conversions.
 */
using System;

namespace Tallenor.Framework.SDK
{
    public class OutputReplaceEventArgs : QQEventArgs
    {
        /// <summary>
        /// Type accepts any byte, and this class neither checks nor interprets its values.
        /// </summary>
        private byte type;
        private uint externalId;
        private uint qq;
        private string message;

        // Methods
        public OutputReplaceEventArgs()
        {
        }

        // Properties
        public byte Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        public uint ExternalId
        {
            get
            {
                return this.externalId;
            }
            set
            {
                this.externalId = value;
            }
        }

        public uint QQ
        {
            get
            {
                return this.qq;
            }
            set
            {
                this.qq = value;
            }
        }

        /// <summary>
        /// Message is writable, so a handler can assign different text here. It stays null until
        /// someone sets it.
        /// </summary>
        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                this.message = value;
            }
        }
    }
}
