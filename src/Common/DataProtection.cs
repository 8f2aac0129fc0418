 /*
  * Masks text by XOR with a repeating key and carries it as Base64; applying the same key again
  * restores the input. Encode and Decode use the process-wide key, while Encrypt and Decrypt take
  * one as a string.
  */
 using System;
 using System.Text;
 
 namespace Common
 {
     public class DataProtection
     {
         /// <summary>
         /// A random 16-byte key made at each run, so Encode output can be read back by Decode only
         /// in the same run.
         /// </summary>
         public static byte[] Key = Guid.NewGuid().ToByteArray();
 
         public static string Encode(string value)
         {
             return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Key));
         }
 
         public static string Decode(string value)
         {
             return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Key));
         }
 
         public static string Encrypt(string value, string key)
         {
             return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Encoding.UTF8.GetBytes(key)));
         }
 
         public static string Decrypt(string value, string key)
         {
             return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Encoding.UTF8.GetBytes(key)));
         }
 
         private static byte[] Encode(byte[] bytes, byte[] key)
         {
             int j = 0;
             for (int i = 0; i < bytes.Length; i++)
             {
                 // The input array is changed in place, and the key index wraps to 0 after its
                 // last byte.
                 bytes[i] ^= key[j];
                 if (++j == key.Length)
                 {
                     j = 0;
                 }
             }
 
             return bytes;
         }
     }
 }
