// Stand-in for this plugin's obfuscated string-table accessor, which the first commit does not hold:
// it hands on to StringResources.StringTable (marker text); nothing is decoded.
namespace Tallenor.Bianmin
{
    internal static class Lang
    {
        public static string Get(string ns, int index) => StringResources.StringTable.GetString(index);
    }
}
