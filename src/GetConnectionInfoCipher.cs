using System;
using System.Security.Cryptography;
using System.Text;

namespace configCM
{
   //==================
   // The password cipher of the connection table: AES with the key below. The line written is
   // Base64 of the random IV followed by the encrypted password, so it holds no comma and never
   // starts with '<' or '\'.
   public partial class GetConnectionInfo
   {
      private static readonly byte[] cipherKey = Encoding.ASCII.GetBytes("configCM-ConnTbl");
      //==================
      private String encrypt(String password)
      {
         byte[] plain, coded, line;
         using(Aes aes = Aes.Create())
         {
            aes.Key = cipherKey;
            plain = Encoding.UTF8.GetBytes(password);
            coded = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
            line = new byte[aes.IV.Length + coded.Length];
            aes.IV.CopyTo(line, 0);
            coded.CopyTo(line, aes.IV.Length);
         }
         return Convert.ToBase64String(line);
      }
      //==================
      private String decrypt(String passwordLine)
      {
         byte[] line, iv, plain;
         line = Convert.FromBase64String(passwordLine);
         using(Aes aes = Aes.Create())
         {
            iv = new byte[aes.BlockSize / 8];
            Array.Copy(line, iv, iv.Length);
            aes.Key = cipherKey;
            aes.IV = iv;
            plain = aes.CreateDecryptor().TransformFinalBlock(line, iv.Length, line.Length - iv.Length);
         }
         return Encoding.UTF8.GetString(plain);
      }
      //==================
   }
}
