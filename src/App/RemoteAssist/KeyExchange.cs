using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using App.Resources;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace App.RemoteAssist;

/// <summary>
/// X25519 key agreement, HKDF-SHA256 derivation and HMAC-SHA256 proofs used for pairing.
/// </summary>
public static class KeyExchange
{
    public static KeyPair GenerateKeyPair()
    {
        var generator = new X25519KeyPairGenerator();
        generator.Init(new KeyGenerationParameters(new SecureRandom(), 255));
        var keyPair = generator.GenerateKeyPair();
        var priv = (X25519PrivateKeyParameters)keyPair.Private;
        var pub = (X25519PublicKeyParameters)keyPair.Public;
        return new KeyPair(priv, pub.GetEncoded());
    }

    public static KeyPair KeyPairFromPrivate(byte[] privateBytes)
    {
        // Private keys are raw 32-byte X25519 values. Public keys are encoded as 32 bytes.
        if (privateBytes.Length != 32)
            throw new ArgumentException(TextResources.Text35());
        var priv = new X25519PrivateKeyParameters(privateBytes, 0);
        var pub = priv.GeneratePublicKey();
        return new KeyPair(priv, pub.GetEncoded());
    }

    public static byte[] DeriveSharedSecret(KeyPair keyPair, byte[] remotePublicBytes)
    {
        if (remotePublicBytes.Length != 32)
            throw new ArgumentException(TextResources.Text36());
        var agreement = new X25519Agreement();
        agreement.Init(keyPair.GetPrivateKey());
        // AgreementSize is 32 bytes for X25519.
        var secret = new byte[agreement.AgreementSize];
        agreement.CalculateAgreement(new X25519PublicKeyParameters(remotePublicBytes, 0), secret);
        return secret;
    }

    public static byte[] DeriveKey(byte[] ikm, byte[] salt, byte[] info, int length = 32)
    {
        return HKDF.DeriveKey(HashAlgorithmName.SHA256, ikm, length, salt, info);
    }

    public static byte[] HmacSha256(byte[] key, byte[] data)
    {
        return System.Security.Cryptography.HMACSHA256.HashData(key, data);
    }

    private static byte[] Utf8(string value) => Encoding.UTF8.GetBytes(value);

    private static string ToBase64(byte[] bytes) => Convert.ToBase64String(bytes);

    private static byte[] FromBase64(string value) => Convert.FromBase64String(value);

    public static byte[] ComputeClientProof(string secret, byte[] challenge)
    {
        // Each proof has its own label prefix, so the three proofs differ even for the same secret
        // and inputs.
        return HmacSha256(Utf8(secret), Concat("client|"u8.ToArray(), challenge));
    }

    public static byte[] ComputeHostProof(string secret, byte[] first, byte[] second)
    {
        return HmacSha256(Utf8(secret), Concat("host|"u8.ToArray(), first, "|"u8.ToArray(), second));
    }

    public static byte[] ComputeClientOkProof(string secret, byte[] first, byte[] second)
    {
        return HmacSha256(Utf8(secret), Concat("client-ok|"u8.ToArray(), first, "|"u8.ToArray(), second));
    }

    private static byte[] Concat(params byte[][] parcalar)
    {
        // No parts, or only empty ones, yield an empty array.
        var result = new byte[parcalar.Sum(part => part.Length)];
        var offset = 0;
        foreach (var part in parcalar)
        {
            part.CopyTo(result, offset);
            offset += part.Length;
        }
        return result;
    }

    public static DerivedKeys DeriveKeySet(byte[] sharedSecret, byte[] sessionSalt, string code)
    {
        // Salt is sessionSalt followed by HMAC(code, label), so both sides derive matching keys
        // only with the same code and session salt.
        var salt = Concat(sessionSalt, HmacSha256(Utf8(code), "uy-v1-kdf"u8.ToArray()));
        var keys = new DerivedKeys();
        // One 32-byte key and one 4-byte salt per direction, c2h and h2c. Distinct info labels
        // give each output its own value.
        keys.FirstKey = DeriveKey(sharedSecret, salt, "uy-v1/c2h/key"u8.ToArray(), 32);
        keys.FirstSalt = DeriveKey(sharedSecret, salt, "uy-v1/c2h/salt"u8.ToArray(), 4);
        keys.SecondKey = DeriveKey(sharedSecret, salt, "uy-v1/h2c/key"u8.ToArray(), 32);
        keys.SecondSalt = DeriveKey(sharedSecret, salt, "uy-v1/h2c/salt"u8.ToArray(), 4);
        return keys;
    }

    public static string EncodeBase64(byte[] bytes) => ToBase64(bytes);

    public static byte[] DecodeBase64(string value) => FromBase64(value);

    public sealed class KeyPair
    {
        private readonly X25519PrivateKeyParameters _privateKey;
        private readonly byte[] _publicKey;

        internal KeyPair(X25519PrivateKeyParameters privateKey, byte[] publicKey)
        {
            _privateKey = privateKey;
            _publicKey = publicKey;
        }

        internal X25519PrivateKeyParameters GetPrivateKey() => _privateKey;

        public byte[] GetPublicKey() => _publicKey;
    }

    public sealed class DerivedKeys
    {
        public byte[] FirstKey = Array.Empty<byte>();
        public byte[] FirstSalt = Array.Empty<byte>();
        public byte[] SecondKey = Array.Empty<byte>();
        public byte[] SecondSalt = Array.Empty<byte>();
    }
}
