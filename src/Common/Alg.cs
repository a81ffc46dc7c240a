/*
 * XORs every byte with one fixed key, in place, so running it twice on the same array restores the
 * original bytes.
 */
using UnityEngine;

namespace Common {
    public class Alg {
        public static byte bunldekey = 236;

        public static byte[] EncyptOrDesAsset(byte[] fileBytes) {

            int m_length = fileBytes.Length;
            for (int i = 0; i < m_length; i++) {
                fileBytes[i] = (byte)(fileBytes[i] ^ bunldekey);
            }

            return fileBytes;
        }
    }
}
