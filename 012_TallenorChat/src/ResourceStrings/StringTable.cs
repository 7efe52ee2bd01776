// Stand-in hand-on for the obfuscated string table this folder calls: nothing is decoded, it returns the marker of StringResources.StringTable (007).
namespace ResourceStrings
{
    public static class StringTable
    {
        public static string GetString(int index) => StringResources.StringTable.GetString(index);
    }
}
