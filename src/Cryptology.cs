/*
 * AES encryption of the save files and cloud data. Every cypher is laid out as a 16-byte salt,
 * a 16-byte IV, then the AES (256-bit key, 128-bit block, CBC, PKCS7) cypher text. The key is
 * derived from the pass and the salt with PBKDF2 (SHA-256), so the same pass always opens what it
 * closed. EncryptToFile and Decrypt(file or bytes, pass) give streams; closing the writing stream
 * writes the last block and closes the file. Encrypt and Decrypt on bytes give bytes, with
 * ObjectSerializer.GetKey() as the pass when useKey is true, and the application's own pass when
 * it is false.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class Cryptology
{
    private const int SaltSize = 16;
    private const int IvSize = 16;
    private const int KeySize = 32;
    private const int Iterations = 10000;
    private const string ApplicationPass = "application";

    public static CryptoStream EncryptToFile(string fileName, string pass)
    {
        FileStream file = new FileStream(fileName, FileMode.Create, FileAccess.Write);
        return OpenEncryptor(file, pass);
    }

    public static CryptoStream Decrypt(string fileName, string pass)
    {
        FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        return OpenDecryptor(file, pass);
    }

    public static CryptoStream Decrypt(byte[] data, string pass)
    {
        return OpenDecryptor(new MemoryStream(data, false), pass);
    }

    public static byte[] Encrypt(byte[] data, bool useKey)
    {
        using (MemoryStream output = new MemoryStream())
        {
            using (CryptoStream crypto = OpenEncryptor(output, GetPass(useKey)))
            {
                crypto.Write(data, 0, data.Length);
            }

            return output.ToArray();
        }
    }

    public static byte[] Decrypt(byte[] data, bool useKey)
    {
        using (CryptoStream crypto = Decrypt(data, GetPass(useKey)))
        using (MemoryStream output = new MemoryStream())
        {
            crypto.CopyTo(output);
            return output.ToArray();
        }
    }

    private static string GetPass(bool useKey)
    {
        return useKey ? ObjectSerializer.GetKey() : ApplicationPass;
    }

    private static CryptoStream OpenEncryptor(Stream target, string pass)
    {
        byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
        using (Aes aes = CreateAes(pass, salt))
        {
            aes.GenerateIV();
            target.Write(salt, 0, salt.Length);
            target.Write(aes.IV, 0, aes.IV.Length);
            return new CryptoStream(target, aes.CreateEncryptor(), CryptoStreamMode.Write);
        }
    }

    private static CryptoStream OpenDecryptor(Stream source, string pass)
    {
        try
        {
            byte[] salt = new byte[SaltSize];
            byte[] iv = new byte[IvSize];
            source.ReadExactly(salt, 0, SaltSize);
            source.ReadExactly(iv, 0, IvSize);

            using (Aes aes = CreateAes(pass, salt))
            {
                aes.IV = iv;
                return new CryptoStream(source, aes.CreateDecryptor(), CryptoStreamMode.Read);
            }
        }
        catch
        {
            source.Dispose();
            throw;
        }
    }

    private static Aes CreateAes(string pass, byte[] salt)
    {
        Aes aes = Aes.Create();
        aes.BlockSize = 128;
        aes.KeySize = KeySize * 8;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        aes.Key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(pass), salt, Iterations, HashAlgorithmName.SHA256, KeySize);
        return aes;
    }
}
