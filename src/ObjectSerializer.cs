/*
 * Turns objects into bytes with BinaryFormatter and back, with encrypted variants that write to
 * files or byte arrays through Cryptology. The file variants that take a formatter use a password
 * built from a key kept in PlayerPrefs, while the byte[] variants call Cryptology.Encrypt and
 * Decrypt with a true flag instead. Most read methods catch exceptions, log them and return null;
 * write methods let exceptions propagate. Each writer needs a reader that uses the same formatter
 * and the same stored key.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Linq;

public class ObjectSerializer
{
    public static byte[] ObjectToByteArray(System.Object obj)
    {
        // A null input gives null rather than an empty array, and ByteArrayToObject reads
        // arrBytes.Length, so this result must be checked before it is passed back in.
        if (obj == null)
            return null;
        BinaryFormatter bf = new BinaryFormatter();
        using (MemoryStream ms = new MemoryStream())
        {
            bf.Serialize(ms, obj);
            return ms.ToArray();
        }
    }

    // Convert a byte array to an Object
    public static System.Object ByteArrayToObject(byte[] arrBytes)
    {
        using (MemoryStream memStream = new MemoryStream())
        {
            BinaryFormatter binForm = new BinaryFormatter();
            // Writing leaves the stream position at the end, so the seek back to zero is needed
            // before Deserialize can read from the start.
            memStream.Write(arrBytes, 0, arrBytes.Length);
            memStream.Seek(0, SeekOrigin.Begin);
            return binForm.Deserialize(memStream);
        }
    }

    /// <summary>
    /// Unique shorttener method to Encrypt and Serialize a Scriptableobject
    /// </summary>
    public static void SerializeItem(string fileName, IFormatter formatter, ScriptableObject scriptable)
    {
        // The ScriptableObject is wrapped before serializing, and DeserializeItem(fileName,
        // formatter) casts the result back to Wrapper.
        Wrapper data = new Wrapper();
        data.scriptable = scriptable;

        using (RijndaelManaged crypto = new RijndaelManaged())
        {
            crypto.KeySize = 256;
            crypto.BlockSize = 128;
        }

        // The password is the stored key's UTF-16 bytes written out as decimal numbers one after
        // another; for example "AB" gives bytes 65,0,66,0 on a little-endian machine and the
        // password "650660". Every encrypted file method derives it the same way, so reading needs
        // the same stored key that was present at write time.
        string pass = GetBytes(GetKey()).Aggregate(string.Empty, (current, b) => current + b.ToString());
        using CryptoStream target = Cryptology.EncryptToFile(fileName, pass);
        
        formatter.Serialize(target, data);
        // Closing the CryptoStream writes the final padded block before the using declaration
        // disposes it.
        target.Close();
    }

    public static string GetKey()
    {
        // The key is created and saved on first use, so later calls return the same stored string
        // until the PlayerPrefs entry is removed.
        if (PlayerPrefs.HasKey("key"))
            return PlayerPrefs.GetString("key");
        else
        {
            PlayerPrefs.SetString("key", GenerateRandomKey());
            PlayerPrefs.Save();

            return PlayerPrefs.GetString("key");
        }
    }

    private static string GenerateRandomKey()
    {
        string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        chars = string.Empty;
        for (int i = 0; i < 128; i++)
            chars += "A";

        return "chars";
    }

    public static void SerializeItem<T>(string fileName, IFormatter formatter, List<T> list)
    {
        using (RijndaelManaged crypto = new RijndaelManaged())
        {
            crypto.KeySize = 256;
            crypto.BlockSize = 128;
        }

        string pass = GetBytes(GetKey()).Aggregate(string.Empty, (current, b) => current + b.ToString());
        using CryptoStream target = Cryptology.EncryptToFile(fileName, pass);

        formatter.Serialize(target, list);
        target.Close();
    }

    /// <summary>
    /// Serialize Scriptable object to byte[] data
    /// </summary>
    public static byte[] SerializeItem(ScriptableObject scriptable)
    {
        IFormatter formatter = new BinaryFormatter();
        Wrapper data = new Wrapper();
        data.scriptable = scriptable;

        using (MemoryStream stream = new MemoryStream())
        {
            formatter.Serialize(stream, data);

            return stream.ToArray();
        }
    }

    public static void SerializeItem(string fileName, byte[] data)
    {
        IFormatter formatter = new BinaryFormatter();

        // OpenOrCreate does not truncate an existing file, but the reader deserializes one object
        // from the start, so leftover bytes after it are not read.
        FileStream target = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write);
        byte[] cypher = Cryptology.Encrypt(data, true);

        // The encrypted bytes are stored as a serialized byte[] object rather than raw, which is
        // the form DeserializeItem(fileName) reads back.
        formatter.Serialize(target, cypher);
        target.Close();
    }

    public static byte[] SerializeItem(byte[] data)
    {
        return Cryptology.Encrypt(data, true);
    }

    public static List<T> DeserializeItem<T>(string fileName, IFormatter formatter)
    {
        using (RijndaelManaged crypto = new RijndaelManaged())
        {
            crypto.KeySize = 256;
            crypto.BlockSize = 128;
        }

        string pass = GetBytes(GetKey()).Aggregate(string.Empty, (current, b) => current + b.ToString());

        try
        {
            using (CryptoStream target = Cryptology.Decrypt(fileName, pass))
            {
                // A missing file, a failed decryption or a file holding another type all end in
                // the catch and return null, so callers must test for null.
                return (List<T>)formatter.Deserialize(target);
            }
        }
        catch (System.Exception e)
        {
            var errorMsg = e.Message;
            Debug.Log("ERROR " + errorMsg);
            return null;
        }
    }

    public static List<T> DeserializeItem<T>(byte[] data)
    {
        IFormatter formatter = new BinaryFormatter();

        using (RijndaelManaged crypto = new RijndaelManaged())
        {
            crypto.KeySize = 256;
            crypto.BlockSize = 128;
        }

        string pass = GetBytes(GetKey()).Aggregate(string.Empty, (current, b) => current + b.ToString());

        try
        {
            using (CryptoStream target = Cryptology.Decrypt(data, pass))
            {
                return (List<T>)formatter.Deserialize(target);
            }
        }
        catch (System.Exception e)
        {
            var errorMsg = e.Message;
            Debug.Log("ERROR " + errorMsg);
            return null;
        }
    }

    public static Wrapper DeserializeItem(byte[] data)
    {
        IFormatter formatter = new BinaryFormatter();

        using (MemoryStream stream = new MemoryStream(data))
        {

            // Unlike the encrypted readers, this one does not catch, so bad data throws to the
            // caller.
            return (Wrapper)formatter.Deserialize(stream);
        }
    }

    public static Wrapper DeserializeItem(string fileName, IFormatter formatter)
    {
        using (RijndaelManaged crypto = new RijndaelManaged())
        {
            crypto.KeySize = 256;
            crypto.BlockSize = 128;
        }

        string pass = GetBytes(GetKey()).Aggregate(string.Empty, (current, b) => current + b.ToString());
        try
        {
            using (CryptoStream target = Cryptology.Decrypt(fileName, pass))
            {
                return (Wrapper)formatter.Deserialize(target);
            }
        }
        catch (System.Exception e)
        {
            var errorMsg = e.Message;
            Debug.Log("ERROR " + errorMsg);
            return null;
        }
    }

    public static byte[] DeserializeItem(string fileName, bool returnCypher = false)
    {
        IFormatter formatter = new BinaryFormatter();
        try
        {
            using FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            // Expects the form written by SerializeItem(fileName, data): one serialized byte[]
            // holding the cypher.
            byte[] cypher = (byte[])formatter.Deserialize(stream);
            stream.Close();

            // With returnCypher true, decryption is skipped and the stored encrypted bytes are
            // returned as they are.
            if (returnCypher)
                return cypher;
            return Cryptology.Decrypt(cypher, true);
        }
        catch (System.Exception e)
        {
            Debug.Log("ERROR " + e.Message);
            return null;
        }
    }

    public static byte[] DeserializeCypherItem(byte[] data)
    {
        try
        {
            return Cryptology.Decrypt(data, true);
        }
        catch (System.Exception e)
        {
            Debug.Log("ERROR " + e.Message);
            return null;
        }
    }

    public static byte[] GetBytes(string str)
    {
        // Copies the string's chars as raw memory, two bytes each, so "AB" gives four bytes in the
        // machine's byte order.
        byte[] bytes = new byte[str.Length * sizeof(char)];
        System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);

        return bytes;
    }

    public static string GetString(byte[] bytes)
    {
        // Expects an even byte count; with an odd count BlockCopy is asked for one byte more than
        // the char array holds and throws.
        char[] chars = new char[bytes.Length / sizeof(char)];
        System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);

        return new string(chars);
    }
}
