/*
 * Keeps ToolsManager's saved preferences unreadable: DES over the string's UTF-8 bytes with the
 * key and IV below, written out as Base64 text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class Encryption
{
    private static readonly byte[] key = Encoding.UTF8.GetBytes("Rl7dQ2xa");
    private static readonly byte[] iv = Encoding.UTF8.GetBytes("k9Fz3mWp");

    public static string DESEnCode(string text)
    {
        using (DES des = DES.Create())
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(des.CreateEncryptor(key, iv).TransformFinalBlock(data, 0, data.Length));
        }
    }

    public static string DESDeCode(string text)
    {
        using (DES des = DES.Create())
        {
            byte[] data = Convert.FromBase64String(text);
            return Encoding.UTF8.GetString(des.CreateDecryptor(key, iv).TransformFinalBlock(data, 0, data.Length));
        }
    }
}
