/*
 * Pairs a SystemMessage value with a uint Id and an Info string. Each property simply stores and
 * returns its field, and Cancel is inherited.
 */
namespace Tallenor.Framework.SDK
{
    public class SystemMessageQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// Unlike the other event types, the property named Message holds a SystemMessage here, not
        /// a string.
        /// </summary>
        private SystemMessage message;
        private uint id;
        private string info;

        // Methods
        public SystemMessageQQEventArgs()
        {
        }

        // Properties
        public SystemMessage Message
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

        public uint Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public string Info
        {
            get
            {
                return this.info;
            }
            set
            {
                this.info = value;
            }
        }
    }
}
