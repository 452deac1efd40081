/*
 * Static helpers. GetString downloads the text at a URL through a WebClient that is disposed when
 * the call returns. EncodeSha256 returns the SHA-256 digest of a string's UTF-8 bytes as hex text.
 */
using System.Net;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class Passwort
{
    public static readonly string UrlVertretungsplan = "https://schoolserver.example/12345/hash.html";
    public static readonly string UrlSchoolCalendar = "https://schoolserver.example/12345/hash.html";

    public static string GetString(string url)
    {
        using (WebClient wc = new WebClient())
        {
            return wc.DownloadString(url);
        }
    }

    public static string EncodeSha256(string str)
    {
        SHA256Managed crypt = new SHA256Managed();
        string hash = string.Empty;
        byte[] crypto = crypt.ComputeHash(Encoding.UTF8.GetBytes(str), 0, Encoding.UTF8.GetByteCount(str));
        foreach (byte theByte in crypto)
        {
            // x2 writes each byte as two lowercase hex digits, so 10 becomes 0a and the 32-byte
            // digest always gives 64 characters.
            hash += theByte.ToString("x2");
        }
        return hash;
    }
}
