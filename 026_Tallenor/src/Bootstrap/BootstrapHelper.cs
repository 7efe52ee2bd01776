// Stand-in for the obfuscator's start-up hook that RobConfigForm calls; it does nothing.
namespace Bootstrap
{
    internal static class BootstrapHelper
    {
        internal static void Initialize()
        {
        }
    }
}
