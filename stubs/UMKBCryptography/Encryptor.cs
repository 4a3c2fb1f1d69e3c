// Stand-in for the UMKBCryptography library: encrypts big ids with AES under a key derived from
// the one given to the constructor, and gives them out as Base64.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UMKBCryptography
{
    public class Encryptor
    {
        private readonly byte[] _key;

        public Encryptor(string key)
        {
            _key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
        }

        public string EncryptBigId(string bigId)
        {
            using var aes = Aes.Create();
            aes.Key = _key;
            return Convert.ToBase64String(aes.EncryptEcb(Encoding.UTF8.GetBytes(bigId), PaddingMode.PKCS7));
        }
    }
}
