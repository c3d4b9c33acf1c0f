// Stand-in for the WinRT Windows.Security.Cryptography (CryptographicBuffer), .Core (hash, AES and RSA
// providers, CryptographicEngine), .Certificates (certificate store and PFX import) and
// Windows.Security.ExchangeActiveSyncProvisioning (device information); hands on to
// System.Security.Cryptography and System.Security.Cryptography.X509Certificates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Security.Cryptography
{
    public enum BinaryStringEncoding
    {
        Utf8 = 0,
        Utf16LE = 1,
        Utf16BE = 2
    }

    public static class CryptographicBuffer
    {
        private static Encoding GetEncoding(BinaryStringEncoding encoding)
        {
            switch (encoding)
            {
                case BinaryStringEncoding.Utf16LE:
                    return new global::System.Text.UnicodeEncoding(false, false);
                case BinaryStringEncoding.Utf16BE:
                    return new global::System.Text.UnicodeEncoding(true, false);
                default:
                    return new UTF8Encoding(false);
            }
        }

        public static IBuffer ConvertStringToBinary(string value, BinaryStringEncoding encoding)
        {
            return GetEncoding(encoding).GetBytes(value ?? string.Empty).AsBuffer();
        }

        public static string ConvertBinaryToString(BinaryStringEncoding encoding, IBuffer buffer)
        {
            return GetEncoding(encoding).GetString(buffer.ToArray());
        }

        public static IBuffer CreateFromByteArray(byte[] value)
        {
            return ((byte[])value.Clone()).AsBuffer();
        }

        public static void CopyToByteArray(IBuffer buffer, out byte[] value)
        {
            value = buffer?.ToArray();
        }

        public static IBuffer DecodeFromBase64String(string value)
        {
            return Convert.FromBase64String(value).AsBuffer();
        }

        public static string EncodeToBase64String(IBuffer buffer)
        {
            return Convert.ToBase64String(buffer.ToArray());
        }

        public static IBuffer DecodeFromHexString(string value)
        {
            return Convert.FromHexString(value).AsBuffer();
        }

        public static string EncodeToHexString(IBuffer buffer)
        {
            return Convert.ToHexString(buffer.ToArray()).ToLowerInvariant();
        }

        public static IBuffer GenerateRandom(uint length)
        {
            return RandomNumberGenerator.GetBytes((int)length).AsBuffer();
        }

        public static uint GenerateRandomNumber()
        {
            return BitConverter.ToUInt32(RandomNumberGenerator.GetBytes(4), 0);
        }

        public static bool Compare(IBuffer object1, IBuffer object2)
        {
            return object1.ToArray().SequenceEqual(object2.ToArray());
        }
    }
}

namespace Windows.Security.Cryptography.Core
{
    public static class HashAlgorithmNames
    {
        public static string Md5 => "MD5";
        public static string Sha1 => "SHA1";
        public static string Sha256 => "SHA256";
        public static string Sha384 => "SHA384";
        public static string Sha512 => "SHA512";
    }

    public static class SymmetricAlgorithmNames
    {
        public static string AesCbc => "AES_CBC";
        public static string AesCbcPkcs7 => "AES_CBC_PKCS7";
        public static string AesEcb => "AES_ECB";
        public static string AesEcbPkcs7 => "AES_ECB_PKCS7";
    }

    public static class AsymmetricAlgorithmNames
    {
        public static string RsaPkcs1 => "RSA_PKCS1";
        public static string RsaOaepSha1 => "RSA_OAEP_SHA1";
        public static string RsaOaepSha256 => "RSA_OAEP_SHA256";
        public static string RsaOaepSha384 => "RSA_OAEP_SHA384";
        public static string RsaOaepSha512 => "RSA_OAEP_SHA512";
    }

    public enum CryptographicPublicKeyBlobType
    {
        X509SubjectPublicKeyInfo = 0,
        Pkcs1RsaPublicKey = 1,
        BCryptPublicKey = 2,
        Capi1PublicKey = 3
    }

    public sealed class HashAlgorithmProvider
    {
        private HashAlgorithmProvider(string algorithmName, HashAlgorithmName name, uint hashLength)
        {
            AlgorithmName = algorithmName;
            Name = name;
            HashLength = hashLength;
        }

        public string AlgorithmName { get; }

        public uint HashLength { get; }

        internal HashAlgorithmName Name { get; }

        public static HashAlgorithmProvider OpenAlgorithm(string algorithm)
        {
            switch ((algorithm ?? string.Empty).ToUpperInvariant())
            {
                case "MD5": return new HashAlgorithmProvider(algorithm, HashAlgorithmName.MD5, 16);
                case "SHA1": return new HashAlgorithmProvider(algorithm, HashAlgorithmName.SHA1, 20);
                case "SHA256": return new HashAlgorithmProvider(algorithm, HashAlgorithmName.SHA256, 32);
                case "SHA384": return new HashAlgorithmProvider(algorithm, HashAlgorithmName.SHA384, 48);
                case "SHA512": return new HashAlgorithmProvider(algorithm, HashAlgorithmName.SHA512, 64);
                default: throw new ArgumentException($"The hash algorithm '{algorithm}' is not supported.", nameof(algorithm));
            }
        }

        public IBuffer HashData(IBuffer data)
        {
            var bytes = data.ToArray();
            byte[] hash;
            if (Name == HashAlgorithmName.MD5) hash = MD5.HashData(bytes);
            else if (Name == HashAlgorithmName.SHA1) hash = SHA1.HashData(bytes);
            else if (Name == HashAlgorithmName.SHA256) hash = SHA256.HashData(bytes);
            else if (Name == HashAlgorithmName.SHA384) hash = SHA384.HashData(bytes);
            else hash = SHA512.HashData(bytes);
            return hash.AsBuffer();
        }
    }

    public sealed class SymmetricKeyAlgorithmProvider
    {
        private SymmetricKeyAlgorithmProvider(string algorithmName, CipherMode mode, PaddingMode padding)
        {
            AlgorithmName = algorithmName;
            Mode = mode;
            Padding = padding;
        }

        public string AlgorithmName { get; }

        public uint BlockLength => 16;

        internal CipherMode Mode { get; }

        internal PaddingMode Padding { get; }

        /// <summary>
        /// Only the four AES CBC and ECB names open here, in any letter case, and any other name
        /// throws ArgumentException. WinRT's SymmetricKeyAlgorithmProvider also opens other names,
        /// such as AES_GCM, AES_CCM, DES_CBC, 3DES_CBC, RC2_CBC and RC4.
        /// </summary>
        public static SymmetricKeyAlgorithmProvider OpenAlgorithm(string algorithm)
        {
            switch ((algorithm ?? string.Empty).ToUpperInvariant())
            {
                case "AES_CBC": return new SymmetricKeyAlgorithmProvider(algorithm, CipherMode.CBC, PaddingMode.None);
                case "AES_CBC_PKCS7": return new SymmetricKeyAlgorithmProvider(algorithm, CipherMode.CBC, PaddingMode.PKCS7);
                case "AES_ECB": return new SymmetricKeyAlgorithmProvider(algorithm, CipherMode.ECB, PaddingMode.None);
                case "AES_ECB_PKCS7": return new SymmetricKeyAlgorithmProvider(algorithm, CipherMode.ECB, PaddingMode.PKCS7);
                default: throw new ArgumentException($"The symmetric algorithm '{algorithm}' is not supported.", nameof(algorithm));
            }
        }

        public CryptographicKey CreateSymmetricKey(IBuffer keyMaterial)
        {
            var key = keyMaterial.ToArray();
            if (key.Length != 16 && key.Length != 24 && key.Length != 32)
                throw new ArgumentException("The key size is not valid for AES.", nameof(keyMaterial));
            return new CryptographicKey(this, key);
        }
    }

    public sealed class AsymmetricKeyAlgorithmProvider
    {
        private AsymmetricKeyAlgorithmProvider(string algorithmName, RSAEncryptionPadding padding)
        {
            AlgorithmName = algorithmName;
            Padding = padding;
        }

        public string AlgorithmName { get; }

        internal RSAEncryptionPadding Padding { get; }

        /// <summary>
        /// Only RSA encryption with PKCS1 or OAEP padding opens here. WinRT also opens signing
        /// algorithms, such as AsymmetricAlgorithmNames.RsaSignPkcs1Sha256, EcdsaP256Sha256 and
        /// DsaSha1, which throw ArgumentException in this stub.
        /// </summary>
        public static AsymmetricKeyAlgorithmProvider OpenAlgorithm(string algorithm)
        {
            switch ((algorithm ?? string.Empty).ToUpperInvariant())
            {
                case "RSA_PKCS1": return new AsymmetricKeyAlgorithmProvider(algorithm, RSAEncryptionPadding.Pkcs1);
                case "RSA_OAEP_SHA1": return new AsymmetricKeyAlgorithmProvider(algorithm, RSAEncryptionPadding.OaepSHA1);
                case "RSA_OAEP_SHA256": return new AsymmetricKeyAlgorithmProvider(algorithm, RSAEncryptionPadding.OaepSHA256);
                case "RSA_OAEP_SHA384": return new AsymmetricKeyAlgorithmProvider(algorithm, RSAEncryptionPadding.OaepSHA384);
                case "RSA_OAEP_SHA512": return new AsymmetricKeyAlgorithmProvider(algorithm, RSAEncryptionPadding.OaepSHA512);
                default: throw new ArgumentException($"The asymmetric algorithm '{algorithm}' is not supported.", nameof(algorithm));
            }
        }

        public CryptographicKey ImportPublicKey(IBuffer keyBlob)
        {
            return ImportPublicKey(keyBlob, CryptographicPublicKeyBlobType.X509SubjectPublicKeyInfo);
        }

        public CryptographicKey ImportPublicKey(IBuffer keyBlob, CryptographicPublicKeyBlobType blobType)
        {
            var rsa = RSA.Create();
            var blob = keyBlob.ToArray();
            switch (blobType)
            {
                case CryptographicPublicKeyBlobType.X509SubjectPublicKeyInfo:
                    rsa.ImportSubjectPublicKeyInfo(blob, out _);
                    break;
                case CryptographicPublicKeyBlobType.Pkcs1RsaPublicKey:
                    rsa.ImportRSAPublicKey(blob, out _);
                    break;
                // BCryptPublicKey and Capi1PublicKey blobs throw here, whereas WinRT also imports
                // RSA public keys in those two formats.
                default:
                    throw new ArgumentException($"The key blob type {blobType} is not supported.", nameof(blobType));
            }
            return new CryptographicKey(this, rsa);
        }
    }

    /// <summary>
    /// A symmetric key (AES) or an RSA public key, with the algorithm it was made for.
    /// </summary>
    public sealed class CryptographicKey
    {
        internal CryptographicKey(SymmetricKeyAlgorithmProvider provider, byte[] key)
        {
            Symmetric = provider;
            Key = key;
        }

        internal CryptographicKey(AsymmetricKeyAlgorithmProvider provider, RSA rsa)
        {
            Asymmetric = provider;
            Rsa = rsa;
        }

        internal SymmetricKeyAlgorithmProvider Symmetric { get; }
        internal byte[] Key { get; }
        internal AsymmetricKeyAlgorithmProvider Asymmetric { get; }
        internal RSA Rsa { get; }

        public uint KeySize => Rsa != null ? (uint)Rsa.KeySize : (uint)Key.Length * 8;
    }

    public static class CryptographicEngine
    {
        public static IBuffer Encrypt(CryptographicKey key, IBuffer data, IBuffer iv)
        {
            if (key.Rsa != null)
                return key.Rsa.Encrypt(data.ToArray(), key.Asymmetric.Padding).AsBuffer();
            using (var aes = CreateAes(key, iv))
            {
                return Run(aes.CreateEncryptor(), data.ToArray()).AsBuffer();
            }
        }

        public static IBuffer Decrypt(CryptographicKey key, IBuffer data, IBuffer iv)
        {
            if (key.Rsa != null)
                throw new NotSupportedException("Only a private key can decrypt; public keys are imported here.");
            using (var aes = CreateAes(key, iv))
            {
                return Run(aes.CreateDecryptor(), data.ToArray()).AsBuffer();
            }
        }

        /// <summary>
        /// The first block of the given IV is used; an IV longer than the block is accepted.
        /// </summary>
        private static Aes CreateAes(CryptographicKey key, IBuffer iv)
        {
            var aes = Aes.Create();
            aes.Key = key.Key;
            aes.Mode = key.Symmetric.Mode;
            aes.Padding = key.Symmetric.Padding;
            if (aes.Mode == CipherMode.CBC)
            {
                if (iv == null)
                    throw new ArgumentException("CBC mode needs an initialization vector.", nameof(iv));
                var bytes = iv.ToArray();
                if (bytes.Length < 16)
                    throw new ArgumentException("The initialization vector is shorter than the block.", nameof(iv));
                aes.IV = bytes.Take(16).ToArray();
            }
            return aes;
        }

        private static byte[] Run(ICryptoTransform transform, byte[] data)
        {
            using (transform)
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}

namespace Windows.Security.Cryptography.Certificates
{

    public enum ChainValidationResult
    {
        Success = 0,
        Untrusted = 1,
        Revoked = 2,
        Expired = 3,
        IncompleteChain = 4,
        InvalidSignature = 5,
        WrongUsage = 6,
        InvalidName = 7,
        InvalidCertificateAuthorityPolicy = 8,
        BasicConstraintsError = 9,
        UnknownCriticalExtension = 10,
        RevocationInformationMissing = 11,
        RevocationFailure = 12,
        OtherErrors = 13
    }

    internal static class ChainValidation
    {
        public static ChainValidationResult FromStatus(X509ChainStatusFlags status)
        {
            switch (status)
            {
                case X509ChainStatusFlags.NoError:
                    return ChainValidationResult.Success;
                case X509ChainStatusFlags.NotTimeValid:
                case X509ChainStatusFlags.NotTimeNested:
                    return ChainValidationResult.Expired;
                case X509ChainStatusFlags.UntrustedRoot:
                case X509ChainStatusFlags.PartialChain:
                    return ChainValidationResult.Untrusted;
                case X509ChainStatusFlags.Revoked:
                    return ChainValidationResult.Revoked;
                case X509ChainStatusFlags.RevocationStatusUnknown:
                case X509ChainStatusFlags.OfflineRevocation:
                    return ChainValidationResult.RevocationFailure;
                case X509ChainStatusFlags.NotSignatureValid:
                    return ChainValidationResult.InvalidSignature;
                case X509ChainStatusFlags.NotValidForUsage:
                    return ChainValidationResult.WrongUsage;
                default:
                    return ChainValidationResult.OtherErrors;
            }
        }
    }

    public enum ExportOption
    {
        NotExportable = 0,
        Exportable = 1
    }

    public enum KeyProtectionLevel
    {
        NoConsent = 0,
        ConsentOnly = 1,
        ConsentWithPassword = 2,
        ConsentWithFingerprint = 3
    }

    [Flags]
    public enum InstallOptions : uint
    {
        None = 0,
        DeleteExpired = 1
    }

    public sealed class Certificate
    {
        internal Certificate(X509Certificate2 certificate, string friendlyName)
        {
            X509 = certificate;
            FriendlyName = friendlyName;
        }

        internal X509Certificate2 X509 { get; }

        public string FriendlyName { get; set; }

        public string Subject => X509.Subject;

        public string Issuer => X509.Issuer;

        public DateTimeOffset ValidFrom => new DateTimeOffset(X509.NotBefore);

        public DateTimeOffset ValidTo => new DateTimeOffset(X509.NotAfter);

        public bool HasPrivateKey => X509.HasPrivateKey;

        public IBuffer GetCertificateBlob()
        {
            return X509.RawData.AsBuffer();
        }
    }

    public sealed class CertificateQuery
    {
        public string FriendlyName { get; set; }

        public string IssuerName { get; set; }

        public byte[] Thumbprint { get; set; }
    }

    /// <summary>
    /// The app's certificate store: certificates imported while the program runs, plus PFX files
    /// kept in the Certificates folder under the local data folder.
    /// </summary>
    public static class CertificateStores
    {
        /// <summary>
        /// Imported certificates live only in this static list for the life of the process, and
        /// nothing here reads them back from disk. WinRT keeps a PFX import in the app's
        /// certificate store across runs.
        /// </summary>
        private static readonly List<Certificate> Imported = new List<Certificate>();

        internal static void Add(Certificate certificate)
        {
            lock (Imported)
            {
                Imported.RemoveAll(c => c.X509.Thumbprint == certificate.X509.Thumbprint);
                Imported.Add(certificate);
            }
        }

        public static IAsyncOperation<IReadOnlyList<Certificate>> FindAllAsync()
        {
            return FindAllAsync(new CertificateQuery());
        }

        public static IAsyncOperation<IReadOnlyList<Certificate>> FindAllAsync(CertificateQuery query)
        {
            List<Certificate> all;
            lock (Imported)
            {
                all = Imported.ToList();
            }
            IEnumerable<Certificate> found = all;
            if (!string.IsNullOrEmpty(query.FriendlyName))
                found = found.Where(c => c.FriendlyName == query.FriendlyName);
            if (!string.IsNullOrEmpty(query.IssuerName))
                found = found.Where(c => c.Issuer.Contains(query.IssuerName));
            if (query.Thumbprint != null)
                found = found.Where(c => c.X509.GetCertHash().SequenceEqual(query.Thumbprint));
            return AsyncOps.Result<IReadOnlyList<Certificate>>(found.ToList());
        }
    }

    public sealed class UserCertificateEnrollmentManager
    {
        internal UserCertificateEnrollmentManager()
        {
        }

        /// <summary>
        /// Loads a base64 PFX with its password and adds its certificate under the friendly name.
        /// </summary>
        public IAsyncAction ImportPfxDataAsync(string pfxData, string password, ExportOption exportable, KeyProtectionLevel keyProtectionLevel, InstallOptions installOption, string friendlyName)
        {
            return AsyncOps.Action(() =>
            {
                // The keyProtectionLevel and installOption arguments are ignored, so no consent
                // prompt is tied to the key and DeleteExpired removes nothing, unlike WinRT.
                // EphemeralKeySet also keeps the private key in memory only.
                var flags = exportable == ExportOption.Exportable ? X509KeyStorageFlags.Exportable : X509KeyStorageFlags.DefaultKeySet;
                var certificate = X509CertificateLoader.LoadPkcs12(Convert.FromBase64String(pfxData), password, flags | X509KeyStorageFlags.EphemeralKeySet);
                CertificateStores.Add(new Certificate(certificate, friendlyName));
            });
        }
    }

    public static class CertificateEnrollmentManager
    {
        public static UserCertificateEnrollmentManager UserCertificateEnrollmentManager { get; } = new UserCertificateEnrollmentManager();

        public static IAsyncAction ImportPfxDataAsync(string pfxData, string password, ExportOption exportable, KeyProtectionLevel keyProtectionLevel, InstallOptions installOption, string friendlyName)
        {
            return UserCertificateEnrollmentManager.ImportPfxDataAsync(pfxData, password, exportable, keyProtectionLevel, installOption, friendlyName);
        }
    }
}

namespace Windows.Security.ExchangeActiveSyncProvisioning
{
    using global::System.IO;

    /// <summary>
    /// Device information read from this machine (host name, OS, hardware model where the system
    /// reports it).
    /// </summary>
    public sealed class EasClientDeviceInformation
    {
        public EasClientDeviceInformation()
        {
            FriendlyName = Environment.MachineName;
            OperatingSystem = global::System.Runtime.InteropServices.RuntimeInformation.OSDescription;
            SystemManufacturer = ReadDmi("sys_vendor") ?? "Unknown";
            SystemProductName = ReadDmi("product_name") ?? global::System.Runtime.InteropServices.RuntimeInformation.OSArchitecture.ToString();
            SystemSku = ReadDmi("product_sku") ?? string.Empty;
            SystemHardwareVersion = ReadDmi("product_version") ?? string.Empty;
            SystemFirmwareVersion = ReadDmi("bios_version") ?? string.Empty;
            // Here the Id is the MD5 of the host name's UTF-8 bytes. It changes when the machine
            // is renamed and is the same on machines that share a name, whereas WinRT's Id is tied
            // to the device rather than to its host name.
            Id = StableId(FriendlyName);
        }

        public Guid Id { get; }
        public string FriendlyName { get; }
        public string OperatingSystem { get; }
        public string SystemManufacturer { get; }
        public string SystemProductName { get; }
        public string SystemSku { get; }
        public string SystemHardwareVersion { get; }
        public string SystemFirmwareVersion { get; }

        /// <summary>
        /// Values come from the Linux DMI files under /sys/class/dmi/id. Where a file is absent,
        /// empty or unreadable, for example on any other system, null comes back and the
        /// constructor's fallbacks apply, unlike WinRT, which reports the firmware's system
        /// information.
        /// </summary>
        private static string ReadDmi(string name)
        {
            try
            {
                var path = Path.Combine("/sys/class/dmi/id", name);
                if (!File.Exists(path))
                    return null;
                var value = File.ReadAllText(path).Trim();
                return value.Length == 0 ? null : value;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Guid StableId(string seed)
        {
            return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(seed ?? string.Empty)));
        }
    }
}
