// Stand-in for the obfuscator's start-up call; it does nothing.
namespace App.Core
{
    internal static class Bootstrapper
    {
        public static void Initialize() { }
    }
}
