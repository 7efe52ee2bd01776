/*
 * Stand-in for this plugin's obfuscated string table, which the first commit does not hold: its accessor
 * hands on to the host's marker stand-in StringResources.StringTable. Nothing is decoded.
 */
namespace ResourceStrings
{
	internal static class StringTable
	{
		public static string GetString(int index) => StringResources.StringTable.GetString(index);
	}
}
