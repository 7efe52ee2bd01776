// Stand-in for this plugin's string-table accessor, which the first commit does not hold: hands on to
// the framework's StringResources.StringTable, which returns a marker; nothing is decoded.
namespace ResourceStrings
{
	internal static class StringTable
	{
		public static string GetString(int n) { return StringResources.StringTable.GetString(n); }
	}
}
