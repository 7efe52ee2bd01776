/*
 * Computes a 32-bit FNV-1a hash over the string's UTF-16 chars, returning zero for null.
 */
using System.Runtime.CompilerServices;

internal sealed class StringHasher
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static uint ComputeStringHash(string s)
	{
		uint hash = default(uint);
		if (s != null)
		{
			hash = 2166136261u;
			for (int i = 0; i < s.Length; i++)
			{
				hash = (s[i] ^ hash) * 16777619;
			}
		}
		return hash;
	}
}
