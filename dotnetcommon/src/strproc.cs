/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the 16-byte digest as lowercase hexadecimal
 * text.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace dotnetcommon
{
   public static class strproc
    {
       public static string Md5AddSecret(string strChange)
       {
           byte[] bytes = Encoding.UTF8.GetBytes(strChange);
           MD5 md5 = new MD5CryptoServiceProvider();
           byte[] result = md5.ComputeHash(bytes);
           StringBuilder sb = new StringBuilder();
           for (int i = 0; i < result.Length; i++)
           {
               // "x2" writes each byte as two lowercase hex digits (10 becomes "0a"), so the
               // result is always 32 characters.
               sb.Append(result[i].ToString("x2"));
           }
           return sb.ToString();
       }
    }
}
