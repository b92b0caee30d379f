using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CaldaRen
{
    /// <summary>
    /// Licence-held helpers. The gated delegate lookup needs a licence; there is none in this
    /// tree, so it refuses. The view and DES helpers are plain computations.
    /// </summary>
    public static class LicenceSecurity
    {
        /// <summary>
        /// Hands out the delegate named by name on target's member only under a licence. No
        /// licence is installed, so it returns null and callers skip the call.
        /// </summary>
        public static Delegate GetScrambledDelegate(string name, object target, string member)
        {
            return null;
        }

        /// <summary>
        /// Squared W of the rotation quaternion of a basis whose diagonal is a, b, c:
        /// (1 + a + b + c) / 4. The identity basis gives 1.
        /// </summary>
        public static double GetViewW2(double a, double b, double c)
        {
            return (1.0 + a + b + c) / 4.0;
        }

        /// <summary>
        /// DES (CBC) of the UTF-8 text, key and IV taken from the first 8 characters of key,
        /// returned as Base64.
        /// </summary>
        public static string DesEncryptString(string text, string key)
        {
            using (DESCryptoServiceProvider des = CreateDes(key))
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Reverses DesEncryptString with the same key.
        /// </summary>
        public static string DesDecryptString(string text, string key)
        {
            using (DESCryptoServiceProvider des = CreateDes(key))
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Convert.FromBase64String(text);
                    cs.Write(data, 0, data.Length);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        private static DESCryptoServiceProvider CreateDes(string key)
        {
            byte[] bytes = new byte[8];
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            Array.Copy(keyBytes, bytes, Math.Min(8, keyBytes.Length));
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = bytes;
            des.IV = bytes;
            return des;
        }
    }
}
