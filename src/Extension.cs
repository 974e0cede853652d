/*
 * Extension helpers. ObjectToByteArray and ByteArrayToObject turn a serializable object into
 * BinaryFormatter bytes and back, through ObjectSerializer. ParseSpaceString reads a whole number
 * that may be written with group spaces: "1 250" gives 1250.
 */
using System;
using System.Globalization;

public static class Extension
{
    public static byte[] ObjectToByteArray(this object obj)
    {
        return ObjectSerializer.ObjectToByteArray(obj);
    }

    public static object ByteArrayToObject(byte[] arrBytes)
    {
        return ObjectSerializer.ByteArrayToObject(arrBytes);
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
