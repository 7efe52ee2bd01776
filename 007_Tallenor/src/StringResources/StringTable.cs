/*
 * Stand-in for the obfuscated string table that the first commit does not hold. Nothing is decoded:
 * every entry reads as the marker "#<index>_{0}", whose {0} keeps a format's first argument, so that
 * per-type paths and messages built from an entry stay apart. The accessors are one table.
 */
namespace StringResources
{
	public static class StringTable
	{
		public static string GetString(int index) => "#" + index + "_{0}";

		public static string Get(int index) => GetString(index);

		public static string DecodeString(int index) => GetString(index);
	}
}
