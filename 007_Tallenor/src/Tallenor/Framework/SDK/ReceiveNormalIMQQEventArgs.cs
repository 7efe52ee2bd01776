using Tallenor.Framework.Entities;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// Adds nothing to ReceiveQQEventArgs. It differs only by its type, which lets handlers tell
    /// these events apart.
    /// </summary>
    public class ReceiveNormalIMQQEventArgs : ReceiveQQEventArgs
    {
        public ReceiveNormalIMQQEventArgs()
        {
        }
    }
}
