/*
 * Converts strings to and from Base64 text, with the bytes going through the platform default text
 * encoding.
 */
using System;
using System.Text;

public class Base64Encoding
{

    public string Encode(string text)
    {
        return Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(text));
    }

    public string Decode(string text)
    {
        // Convert.FromBase64String throws FormatException when the input is not valid Base64.
        return System.Text.Encoding.Default.GetString(Convert.FromBase64String(text));
    }
}
