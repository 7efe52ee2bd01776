/*
 * Encrypts and decrypts byte arrays with a 16-round TEA cipher over 8-byte blocks, chained so that
 * each block depends on the blocks before it. Encrypt builds a padded stream and passes it through
 * EncryptBlock eight bytes at a time. That stream is a header byte, random fill, two random bytes,
 * the data and seven zero bytes. Decrypt walks the same layout through DecryptBlock, checks the
 * zero tail and returns only the data. Both operations keep their progress in shared instance
 * fields (positions, previous blocks, output, key), so one instance can run only one operation at
 * a time. The key is read as four 32-bit words at offsets 0, 4, 8 and 12, so it needs at least 16
 * bytes.
 */
namespace Crypto {
    internal class TeaCipher {
        private System.Security.Cryptography.MD5 md5;
        /// <summary>
        /// The block being filled for encryption; pos is the next free index in it.
        /// </summary>
        private byte[] plain;
        /// <summary>
        /// During encryption, the previous block after its chaining XOR but before enciphering;
        /// during decryption, the latest deciphered block, which after the first block is the
        /// blockBuffer array itself.
        /// </summary>
        private byte[] prePlain;
        private byte[] output;
        /// <summary>
        /// Offset of the current block in output (encrypt) or in data relative to offset (decrypt);
        /// preCrypt is the offset of the block before it.
        /// </summary>
        private int crypt;
        private int preCrypt;
        /// <summary>
        /// Index inside the current 8-byte block; when it reaches 8, the block is processed and pos
        /// restarts at 0.
        /// </summary>
        private int pos;
        private int padding;
        private byte[] key;
        /// <summary>
        /// True until the first block is encrypted, so that block chains with the zeroed prePlain
        /// instead of a previous ciphertext block.
        /// </summary>
        private bool header;
        /// <summary>
        /// Bytes of ciphertext consumed so far; DecryptBlock stops once this reaches the input
        /// length.
        /// </summary>
        private int contextStart;
        private static System.Security.Cryptography.RandomNumberGenerator random;
        /// <summary>
        /// The result buffer of EncipherBlock and DecipherBlock, returned by reference, so each
        /// call overwrites the previous result.
        /// </summary>
        private byte[] blockBuffer;
        /// <summary>
        /// Write cursor of WriteUInt, wrapped back to 0 at the start of each 8-byte result.
        /// </summary>
        private int blockIndex;
        public TeaCipher() {
            md5 = System.Security.Cryptography.MD5.Create();
            header = true;
            blockBuffer = new byte[8];
        }
        /// <summary>
        /// Returns the plaintext, or null when length is not a multiple of 8, is under 16, is too
        /// short for its declared fill, or when the seven tail bytes do not decrypt to zero.
        /// </summary>
        public byte[] Decrypt(byte[] data, int offset, int length, byte[] key) {
            crypt = preCrypt = 0;
            this.key = key;
            int count;
            // Starts as zeros, so the first block's bytes are XORed with zero; after the first
            // block it points at data.
            byte[] previous = new byte[offset + 8];
            if ((length % 8 != 0) || (length < 16)) {
                return null;
            }
            prePlain = DecipherBlock(data, offset);
            // The low three bits of the first deciphered byte give the number of random fill bytes
            // written after the header.
            pos = (prePlain[0] & 7);
            // The 10 is the header byte, the two random bytes and the seven zero bytes; e.g. a
            // 16-byte ciphertext with fill 1 yields 16 - 1 - 10 = 5 plaintext bytes.
            count = ((length - pos) - 10);
            if (count < 0) {
                return null;
            }
            int index;
            for (int j = offset; j < previous.Length; j++) {
                previous[j] = 0;
            }
            output = new byte[count];
            preCrypt = 0;
            crypt = 8;
            contextStart = 8;
            // Moves past the header byte and the fill bytes, which occupy indices 0 to the fill
            // count.
            pos++;
            padding = 1;
            // Skips the two random bytes, deciphering the next block if they cross a block
            // boundary.
            while (padding <= 2) {
                if (pos < 8) {
                    pos++;
                    padding++;
                }
                if (pos == 8) {
                    previous = data;
                    if (!DecryptBlock(data, offset, length)) {
                        return null;
                    }
                }
            }
            index = 0;
            while (count != 0) {
                if (pos < 8) {
                    // A plaintext byte is the matching byte of the previous ciphertext block XORed
                    // with the deciphered byte.
                    output[index] = ((byte)(previous[(offset + (preCrypt + pos))] ^ prePlain[pos]));
                    index++;
                    count--;
                    pos++;
                }
                if (pos == 8) {
                    previous = data;
                    // Points preCrypt at the ciphertext block just used, so the next block XORs
                    // against it.
                    preCrypt = (crypt - 8);
                    if (!DecryptBlock(data, offset, length)) {
                        return null;
                    }
                }
            }
            padding = 1;
            // The seven tail bytes must all decrypt to zero; any other value rejects the input, as
            // happens with a wrong key or altered data.
            while (padding < 8) {
                if (pos < 8) {
                    if ((previous[(offset + (preCrypt + pos))] ^ prePlain[pos]) != 0) {
                        return null;
                    }
                    pos++;
                }
                if (pos == 8) {
                    previous = data;
                    preCrypt = crypt;
                    if (!DecryptBlock(data, offset, length)) {
                        return null;
                    }
                }
                padding++;
            }
            return output;
        }
        public byte[] Decrypt(byte[] data, byte[] key) {
            return Decrypt(data, 0, data.Length, key);
        }
        /// <summary>
        /// Output length is the data length plus fill plus 10, always a multiple of 8; the random
        /// header and fill make repeated encryptions of the same data differ.
        /// </summary>
        public byte[] Encrypt(byte[] data, int offset, int length, byte[] key) {
            plain = new byte[8];
            prePlain = new byte[8];
            pos = 1;
            padding = 0;
            TeaCipher self = this;
            int inputIndex;
            int temp;
            preCrypt = temp = 0;
            self.crypt = temp;
            this.key = key;
            header = true;
            // The fill is chosen so that length + fill + 10 is a multiple of 8; e.g. length 5
            // gives (5 + 10) % 8 = 7, so the fill is 1 and the output is 16 bytes.
            pos = ((length + 10) % 8);
            if (pos != 0) {
                pos = (8 - pos);
            }
            output = new byte[((length + pos) + 10)];
            // Random upper five bits with the fill count in the low three bits, which Decrypt
            // reads back.
            plain[0] = ((byte)((NextRandom() & 248) | pos));
            for (int i = 1; i <= pos; i++) {
                plain[i] = ((byte)(NextRandom() & 255));
            }
            // pos now points just past the header and fill bytes.
            pos++;
            for (int m = 0; m < 8; m++) {
                prePlain[m] = 0;
            }
            padding = 1;
            // Adds two random bytes before the data, encrypting a block whenever one fills.
            while (padding <= 2) {
                if (pos < 8) {
                    byte[] block = plain;
                    TeaCipher cipher = this;
                    temp = pos;
                    cipher.pos = (temp + 1);
                    block[temp] = ((byte)(NextRandom() & 255));
                    padding++;
                }
                if (pos == 8) {
                    EncryptBlock();
                }
            }
            inputIndex = offset;
            while (length > 0) {
                if (pos < 8) {
                    byte[] block = plain;
                    TeaCipher cipher = this;
                    temp = pos;
                    cipher.pos = (temp + 1);
                    block[temp] = data[inputIndex++];
                    length--;
                }
                if (pos == 8) {
                    EncryptBlock();
                }
            }
            padding = 1;
            // Adds seven zero bytes; because the total length is a multiple of 8, the last block
            // is encrypted exactly as the seventh zero is written.
            while (padding <= 7) {
                if (pos < 8) {
                    byte[] block = plain;
                    TeaCipher cipher = this;
                    temp = pos;
                    cipher.pos = (temp + 1);
                    block[temp] = 0;
                    padding++;
                }
                if (pos == 8) {
                    EncryptBlock();
                }
            }
            return output;
        }
        public byte[] Encrypt(byte[] data, byte[] key) {
            return Encrypt(data, 0, data.Length, key);
        }
        /// <summary>
        /// Runs 16 TEA rounds on one 8-byte block using the standard TEA delta; the result goes
        /// into the shared blockBuffer.
        /// </summary>
        private byte[] EncipherBlock(byte[] block) {
            int rounds = 16;
            uint y = Tallenor.Framework.Utils.Util.GetUInt(block, 0, 4);
            uint z = Tallenor.Framework.Utils.Util.GetUInt(block, 4, 4);
            uint k0 = Tallenor.Framework.Utils.Util.GetUInt(key, 0, 4);
            uint k1 = Tallenor.Framework.Utils.Util.GetUInt(key, 4, 4);
            uint k2 = Tallenor.Framework.Utils.Util.GetUInt(key, 8, 4);
            uint k3 = Tallenor.Framework.Utils.Util.GetUInt(key, 12, 4);
            uint sum = 0u;
            uint delta = 2654435769u;
            while (rounds-- > 0) {
                sum+= delta;
                y+= (((((z << 4) + k0)) ^ (z + sum)) ^ ((z >> 5) + k1));
                z+= (((((y << 4) + k2)) ^ (y + sum)) ^ ((y >> 5) + k3));
            }
            blockBuffer.Initialize();
            WriteUInt(y);
            WriteUInt(z);
            return blockBuffer;
        }
        /// <summary>
        /// Undoes EncipherBlock: sum starts at 3816266640, the value 16 additions of the delta
        /// reach modulo 2^32, and each round reverses the steps of the matching enciphering round.
        /// </summary>
        private byte[] DecipherBlock(byte[] block, int offset) {
            int rounds = 16;
            uint y = Tallenor.Framework.Utils.Util.GetUInt(block, offset, 4);
            uint z = Tallenor.Framework.Utils.Util.GetUInt(block, (offset + 4), 4);
            uint k0 = Tallenor.Framework.Utils.Util.GetUInt(key, 0, 4);
            uint k1 = Tallenor.Framework.Utils.Util.GetUInt(key, 4, 4);
            uint k2 = Tallenor.Framework.Utils.Util.GetUInt(key, 8, 4);
            uint k3 = Tallenor.Framework.Utils.Util.GetUInt(key, 12, 4);
            uint sum = 3816266640u;
            uint delta = 2654435769u;
            while (rounds-- > 0) {
                z-= (((((y << 4) + k2)) ^ (y + sum)) ^ ((y >> 5) + k3));
                y-= (((((z << 4) + k0)) ^ (z + sum)) ^ ((z >> 5) + k1));
                sum-= delta;
            }
            blockBuffer.Initialize();
            WriteUInt(y);
            WriteUInt(z);
            return blockBuffer;
        }
        private byte[] DecipherBlock(byte[] block) {
            return DecipherBlock(block, 0);
        }
        /// <summary>
        /// Writes the value most significant byte first; each cipher call writes two words, which
        /// fill indices 0 to 7.
        /// </summary>
        private void WriteUInt(uint value) {
            if (blockIndex == 8) {
                blockIndex = 0;
            }
            blockBuffer[blockIndex] = ((byte)((value & 4278190080u) >> 24));
            blockIndex++;
            blockBuffer[blockIndex] = ((byte)((value & 16711680u) >> 16));
            blockIndex++;
            blockBuffer[blockIndex] = ((byte)((value & 65280u) >> 8));
            blockIndex++;
            blockBuffer[blockIndex] = ((byte)(value & 255u));
            blockIndex++;
        }
        /// <summary>
        /// Encrypts plain in place: chains it with the zero block or the previous ciphertext,
        /// enciphers it into output, then XORs the result with the previous pre-encipher block.
        /// </summary>
        private void EncryptBlock() {
            pos = 0;
            while (pos < 8) {
                if (header) {
                    plain[pos] ^= prePlain[pos];
                }
                else {
                    plain[pos] ^= output[(preCrypt + pos)];
                }
                pos++;
            }
            System.Array.Copy(EncipherBlock(plain), 0, output, crypt, 8);
            pos = 0;
            while (pos < 8) {
                output[(crypt + pos)] ^= prePlain[pos];
                pos++;
            }
            // Keeps the chained, pre-encipher value of this block for the next block's final XOR.
            System.Array.Copy(plain, 0, prePlain, 0, 8);
            preCrypt = crypt;
            crypt+= 8;
            pos = 0;
            // Clearing header makes every later block chain with the previous ciphertext in
            // output.
            header = false;
        }
        /// <summary>
        /// XORs the next ciphertext block into prePlain and deciphers it. Once all input is
        /// consumed, it returns true without changing anything, which lets the tail check finish at
        /// the end of the data.
        /// </summary>
        private bool DecryptBlock(byte[] data, int offset, int length) {
            pos = 0;
            while (pos < 8) {
                if ((contextStart + pos) >= length) {
                    return true;
                }
                prePlain[pos] ^= data[(offset + crypt + pos)];
                pos++;
            }
            prePlain = DecipherBlock(prePlain);
            if (prePlain == null) {
                return false;
            }
            contextStart+= 8;
            crypt+= 8;
            pos = 0;
            return true;
        }
        /// <summary>
        /// A non-negative random int from the cryptographic generator; callers keep only its low
        /// bits.
        /// </summary>
        private int NextRandom() {
            byte[] buffer = new byte[4];
            random.GetBytes(buffer);
            return System.BitConverter.ToInt32(buffer, 0) & int.MaxValue;
        }
        /// <summary>
        /// Hashes with the instance's MD5 object and does not touch the cipher state.
        /// </summary>
        public byte[] ComputeMd5Hash(byte[] data) {
            return md5.ComputeHash(data);
        }
        static TeaCipher() {
            random = System.Security.Cryptography.RandomNumberGenerator.Create();
        }
    }
}
