/*
 * Wraps the WinRT cryptography APIs so callers pass and receive only strings: hashes come back as
 * hex, RSA and AES ciphertext as Base64, and text input is always encoded as UTF-8 first.
 * EncryptAES and DecryptAES are a matched pair that take the key as hex text and build the same
 * IV.
 */
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.Storage.Streams;

namespace Jaltario.Common.Utils
{
    public static class CryptoHelper
    {
        public static string RsaEncrypt(string data, string publicKey)
        {
            if (string.IsNullOrEmpty(publicKey))
            {
                return null;
            }
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }
            // The public key must be Base64 of an X.509 SubjectPublicKeyInfo blob; anything else
            // makes the import throw, as nothing here catches it.
            IBuffer keyBlob = CryptographicBuffer.DecodeFromBase64String(publicKey);
            CryptographicKey key = AsymmetricKeyAlgorithmProvider
                .OpenAlgorithm(AsymmetricAlgorithmNames.RsaPkcs1)
                .ImportPublicKey(keyBlob, CryptographicPublicKeyBlobType.X509SubjectPublicKeyInfo);
            IBuffer dataBuffer = CryptographicBuffer.ConvertStringToBinary(data, BinaryStringEncoding.Utf8);
            // RSA takes no IV, so null is passed; the UTF-8 data must fit in the key's modulus
            // less the PKCS#1 padding.
            IBuffer encryptedData = CryptographicEngine.Encrypt(key, dataBuffer, null);
            return CryptographicBuffer.EncodeToBase64String(encryptedData);
        }

        public static string ComputeMD5(string str)
        {
            return ComputeHash(CryptographicBuffer.ConvertStringToBinary(str, BinaryStringEncoding.Utf8), HashAlgorithmNames.Md5);
        }

        public static string ComputeMD5(byte[] data)
        {
            return ComputeHash(CryptographicBuffer.CreateFromByteArray(data), HashAlgorithmNames.Md5);
        }

        public static string ComputeSHA256(string str)
        {
            return ComputeHash(CryptographicBuffer.ConvertStringToBinary(str, BinaryStringEncoding.Utf8), HashAlgorithmNames.Sha256);
        }

        public static string ComputeSHA256(byte[] data)
        {
            return ComputeHash(CryptographicBuffer.CreateFromByteArray(data), HashAlgorithmNames.Sha256);
        }

        /// <summary>
        /// Shared by the four hash overloads; the digest is hex-encoded, so MD5 yields 32
        /// characters and SHA-256 yields 64.
        /// </summary>
        private static string ComputeHash(IBuffer buffer, string algorithmName)
        {
            IBuffer hashed = HashAlgorithmProvider.OpenAlgorithm(algorithmName).HashData(buffer);
            return CryptographicBuffer.EncodeToHexString(hashed);
        }

        public static string EncryptAES(string content, string sha256HashedPassword)
        {
            if (string.IsNullOrEmpty(content) || string.IsNullOrEmpty(sha256HashedPassword))
            {
                return null;
            }
            // The hex key is decoded to raw bytes, so a 64-character ComputeSHA256 result becomes
            // a 32-byte AES-256 key; non-hex text throws, since this method has no catch.
            IBuffer keyBuffer = CryptographicBuffer.DecodeFromHexString(sha256HashedPassword);
            IBuffer contentBuffer = CryptographicBuffer.ConvertStringToBinary(content, BinaryStringEncoding.Utf8);
            SymmetricKeyAlgorithmProvider aes = SymmetricKeyAlgorithmProvider.OpenAlgorithm(SymmetricAlgorithmNames.AesCbcPkcs7);
            // The IV is a zero-filled array one block long (16 bytes for AES), and DecryptAES
            // builds the identical one.
            IBuffer initialVector = CryptographicBuffer.CreateFromByteArray(new byte[aes.BlockLength]);
            return CryptographicBuffer.EncodeToBase64String(
                CryptographicEngine.Encrypt(
                    aes.CreateSymmetricKey(keyBuffer),
                    contentBuffer, initialVector ));
        }

        public static string DecryptAES(string content, string sha256HashedPassword)
        {
            if (string.IsNullOrEmpty(content) || string.IsNullOrEmpty(sha256HashedPassword))
            {
                return null;
            }
            // Any failure, such as bad Base64, a wrong key length or a padding error from the
            // wrong key, returns null instead of throwing.
            try
            {
                IBuffer keyBuffer = CryptographicBuffer.DecodeFromHexString(sha256HashedPassword);
                IBuffer contentBuffer = CryptographicBuffer.DecodeFromBase64String(content);
                SymmetricKeyAlgorithmProvider aes = SymmetricKeyAlgorithmProvider.OpenAlgorithm(SymmetricAlgorithmNames.AesCbcPkcs7);
                IBuffer initialVector = CryptographicBuffer.CreateFromByteArray(new byte[aes.BlockLength]);
                IBuffer encryptedBuffer = CryptographicEngine.Decrypt(
                    aes.CreateSymmetricKey(keyBuffer),
                    contentBuffer, initialVector);

                return CryptographicBuffer.ConvertBinaryToString(BinaryStringEncoding.Utf8, encryptedBuffer);
            }
            catch
            {
                return null;
            }
        }
    }
}
