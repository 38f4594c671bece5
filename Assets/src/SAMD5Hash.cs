/*
 * Turns a string into an MD5 digest string using the MD5 instance the caller passes in.
 */
using System.Security.Cryptography;
using System.Text;

public static class SAMD5Hash
{
    // lower-case hex digest of the UTF-8 string
    public static string GetMd5Hash(MD5 md5Hash, string input)
    {
        var sb = new StringBuilder();
        // Each byte becomes two hex digits, so a 16-byte digest gives 32 characters.
        foreach (byte b in md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input)))
            sb.Append(b.ToString("x2"));
        return sb.ToString();
    }
}
