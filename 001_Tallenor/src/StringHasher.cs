/*
 * Computes a 32-bit FNV-1a hash: each UTF-16 char is XORed in, then multiplied by the FNV prime,
 * wrapping on overflow.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

internal sealed class StringHasher
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static uint ComputeStringHash(string s)
    {
        uint hash = 0u;
        // Null yields 0, while an empty string yields the offset basis 2166136261.
        if (s != null)
        {
            hash = 2166136261u;
            int i = 0;
            while (i < s.Length)
            {
                hash = (s[i] ^ hash) * 16777619u;
                i++;
            }
        }
        return hash;
    }
}
