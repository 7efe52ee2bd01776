/*
 * Base for the event types that carry a uint QQ, message text, a send time and a FontStyle.
 * ReceiveNormalIM, ReceiveTempIM and ReceiveSubjectIM all derive from it, so code written against
 * this type accepts all three.
 */
using Tallenor.Framework.Entities;
using System;

namespace Tallenor.Framework.SDK
{
    public class ReceiveQQEventArgs : QQEventArgs
    {
        private uint qq;
        private string message;
        /// <summary>
        /// If the raiser never sets SendTime, it stays at DateTime.MinValue, the default for
        /// DateTime.
        /// </summary>
        private DateTime sendTime;
        private FontStyle style;

        // Methods
        public ReceiveQQEventArgs()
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

        public DateTime SendTime
        {
            get
            {
                return this.sendTime;
            }
            set
            {
                this.sendTime = value;
            }
        }

        public FontStyle Style
        {
            get
            {
                return this.style;
            }
            set
            {
                this.style = value;
            }
        }
    }
}
