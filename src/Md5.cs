using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5 of a text (UTF-8) as lowercase hex.
/// </summary>
public class Md5
{
    public static string Md5Sum(string strToEncrypt)
    {
        byte[] hashBytes = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strToEncrypt));
        string hashString = "";
        for (int i = 0; i < hashBytes.Length; i++)
            hashString += hashBytes[i].ToString("x2");
        return hashString;
    }
}
