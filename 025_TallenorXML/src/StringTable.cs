// Stand-in: the plugin's string table is not in the first commit; hands each look-up on to the
// framework's marker stand-in StringResources.StringTable. Nothing is decoded.
namespace Resources
{
    internal static class StringTable
    {
        public static string GetString(int index) { return StringResources.StringTable.GetString(index); }
    }
}
