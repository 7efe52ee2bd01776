/*
 * Plain data holder for a uint QQ value and three strings (Id, Url and Message), each stored
 * exactly as given, plus the inherited Cancel flag.
 */
namespace Tallenor.Framework.SDK
{
    public class ReceiveShuoShuoArgs : QQEventArgs
    {
        private uint qq;
        /// <summary>
        /// Id is kept as a string rather than a number, so its format is whatever the setter was
        /// given.
        /// </summary>
        private string id;
        private string url;
        private string message;

        /// <summary>
        /// Until the raiser assigns them, all three strings stay null and QQ stays at 0.
        /// </summary>
        public ReceiveShuoShuoArgs()
        {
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

        public string Id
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

        public string Url
        {
            get
            {
                return this.url;
            }
            set
            {
                this.url = value;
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
    }
}
