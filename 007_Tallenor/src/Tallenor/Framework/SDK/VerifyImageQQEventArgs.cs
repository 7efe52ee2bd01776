/*
 * Carries a ushort Type, a uint QQ and three strings (Message, Session and ImageFile), all set by
 * whoever raises the event. Handlers can read or overwrite any of them, and Cancel comes from the
 * base class.
 */
using System;

namespace Tallenor.Framework.SDK
{
    public class VerifyImageQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// This Type is a ushort, wider than the byte Type on OutputReplaceEventArgs. Its values
        /// are not interpreted anywhere in this class.
        /// </summary>
        private ushort type;
        private uint qq;
        private string message;
        /// <summary>
        /// Session and ImageFile are independent strings; nothing here ties one to the other. Both
        /// start null.
        /// </summary>
        private string session;
        private string imageFile;

        // Methods
        public VerifyImageQQEventArgs()
        {
        }

        // Properties
        public ushort Type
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

        public string Session
        {
            get
            {
                return this.session;
            }
            set
            {
                this.session = value;
            }
        }

        public string ImageFile
        {
            get
            {
                return this.imageFile;
            }
            set
            {
                this.imageFile = value;
            }
        }
    }
}
