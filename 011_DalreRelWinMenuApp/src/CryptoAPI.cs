using System.Security.Cryptography;

namespace DalreRel.Tools.Security
{
    /// <summary>
    /// Windows data protection (DPAPI) for values stored crypted in the configuration.
    /// </summary>
    public static class CryptoAPI
    {
        /// <summary>
        /// Decrypts data protected for the current user; <paramref name="entropy"/> may be null.
        /// </summary>
        public static byte[] Decrypt(byte[] data, byte[] entropy)
        {
            return ProtectedData.Unprotect(data, entropy, DataProtectionScope.CurrentUser);
        }
    }
}
