/*
 * Event data holding a uint QQ and a bool First, plus the inherited Cancel flag.
 */
namespace Tallenor.Framework.SDK
{
    public class ReceiveVibrationQQEventArgs : QQEventArgs
    {
        private uint qq;
        /// <summary>
        /// First defaults to false, so if the raiser never sets it, every event reports false.
        /// </summary>
        private bool first;

        // Methods
        public ReceiveVibrationQQEventArgs()
        {
        }

        // Properties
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

        public bool First
        {
            get
            {
                return this.first;
            }
            set
            {
                this.first = value;
            }
        }
    }
}
