/*
 * The only data this adds to the Cancel flag is a Message string, which stays null unless the
 * raiser assigns it.
 */
namespace Tallenor.Framework.SDK
{
    public class LostConnectionQQEventArgs : QQEventArgs
    {
        private string message;

        // Methods
        public LostConnectionQQEventArgs()
        {
        }

        // Properties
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
