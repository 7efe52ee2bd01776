/// <summary>
/// Encrypts a two-word block in place with a four-word key over n rounds, 16 by default, each
/// adding delta to a running sum.
/// </summary>
internal static class TeaCipher
{
    public static void EncryptBlock(uint[] v, uint[] k, uint n = 0x10, uint delta = 0x9e3779b9)
    {
        uint y = v[0];
        uint z = v[1];
        uint sum = 0;
        while (n-- > 0)
        {
            sum += delta;
            y += ((z << 4) + k[0]) ^ (z + sum) ^ ((z >> 5) + k[1]);
            z += ((y << 4) + k[2]) ^ (y + sum) ^ ((y >> 5) + k[3]);
        }
        v[0] = y;
        v[1] = z;
    }
}
