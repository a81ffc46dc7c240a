/*
 * Encrypts strings with AES in CBC mode with PKCS7 padding and returns Base64 text, and decrypts
 * such text back to a string. ChickenBake and ChickenEat pass a key taken from a class constant to
 * Egg and Ate. Egg and Ate both read the IV from the other constant, so output from ChickenBake
 * decrypts with ChickenEat.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace NetEarnSDK {
    public class Chicken {
        const string ChickenName = "___YOUR_16B_AES_KEY";
        const string ChickenCode = "___YOUR_16B_AES_IV_";

        public static string ChickenBake(string str) {
            // Substring(3) drops the constant's first three characters. The UTF-8 bytes of the
            // rest become the key, which must be 16, 24 or 32 bytes long or assigning Key throws.
            return Egg(str, ChickenName.Substring(3));
        }
        public static string ChickenEat(string str) {
            return Ate(str, ChickenName.Substring(3));
        }

        /// <summary>
        /// AES加密
        /// </summary>
        /// <param name="str">明文（待加密）</param>
        /// <param name="key">密钥</param>
        /// <returns></returns>
        public static string Egg(string str, string key) {
            Byte[] keyArray = UTF8Encoding.UTF8.GetBytes(key);
            Byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(str);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.CBC;
            rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            // The IV is also built from the constant minus its first three characters. Its UTF-8
            // form must be 16 bytes to match the default 128-bit block size.
            rDel.IV = Encoding.UTF8.GetBytes(ChickenCode.Substring(3));
            ICryptoTransform cTransform = rDel.CreateEncryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        /// <summary>
        /// AES解密
        /// </summary>
        /// <param name="str">密文（待解密）</param>
        /// <param name="key">密钥</param>
        /// <returns></returns>
        public static string Ate(string str, string key) {
            Byte[] keyArray = UTF8Encoding.UTF8.GetBytes(key);
            // Throws FormatException when str is not valid Base64. A wrong key or altered
            // ciphertext usually fails in TransformFinalBlock when the padding is removed.
            Byte[] toEncryptArray = Convert.FromBase64String(str);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.CBC;
            rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            rDel.IV = Encoding.UTF8.GetBytes(ChickenCode.Substring(3));
            ICryptoTransform cTransform = rDel.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return UTF8Encoding.UTF8.GetString(resultArray);
        }
    }
}
