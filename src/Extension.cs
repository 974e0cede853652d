/*
 * Extension helpers. ObjectToByteArray and ByteArrayToObject turn a serializable object into
 * BinaryFormatter bytes and back, as ObjectSerializer does. ParseSpaceString reads a whole number
 * that may be written with group spaces: "1 250" gives 1250.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public static class Extension
{
    public static byte[] ObjectToByteArray(this object obj)
    {
        if (obj == null)
            return null;

        BinaryFormatter bf = new BinaryFormatter();
        using (MemoryStream ms = new MemoryStream())
        {
            bf.Serialize(ms, obj);
            return ms.ToArray();
        }
    }

    public static object ByteArrayToObject(byte[] arrBytes)
    {
        using (MemoryStream memStream = new MemoryStream(arrBytes))
        {
            BinaryFormatter binForm = new BinaryFormatter();
            return binForm.Deserialize(memStream);
        }
    }

    public static int ParseSpaceString(this string text)
    {
        string digits = string.Empty;
        foreach (char c in text)
        {
            // Ordinary, no-break and narrow no-break spaces are all white space here.
            if (!char.IsWhiteSpace(c))
                digits += c;
        }

        return int.Parse(digits, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
    }
}
