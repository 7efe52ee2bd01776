/*
 * Adds no data, so only the inherited Cancel flag travels with this event.
 */
namespace Tallenor.Framework.SDK
{
    public class LoginSuccessedQQEventArgs : QQEventArgs
    {
        public LoginSuccessedQQEventArgs()
        {
        }
    }
}
