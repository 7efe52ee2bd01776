// Stand-in for the obfuscator's start-up hook that RobConfigForm calls; it does nothing (shared/DESIGN.md).
namespace Bootstrap
{
    internal static class BootstrapHelper
    {
        internal static void Initialize()
        {
        }
    }
}
