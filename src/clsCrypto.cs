/*
 * Turns strings into a lowercase hex MD5 digest, and encrypts or decrypts strings with DES using
 * one fixed byte array as both key and IV. Encrypt's Base64 output is what Decrypt expects back,
 * and null or empty input gives an empty string either way.
 */
using System;
using System.Text;

using System.Security.Cryptography;
using System.IO;
using System.Windows.Forms;

namespace Raltato
{
    class clsCrypto
    {
        /// <summary>
        /// DES needs exactly eight bytes for the key and for the IV, so this ASCII string must stay
        /// eight characters long.
        /// </summary>
        private static byte[] bytes = ASCIIEncoding.ASCII.GetBytes("KEY_HERE");

        public static string MD5(string input)
        {
            // Eingabe in einen byte-Array kodieren und hashen
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] data = Encoding.UTF8.GetBytes(input);
            // The sixteen hash bytes become 32 hex characters, two per byte, so a byte 0x0A gives
            // "0a".
            data = md5.ComputeHash(data);

            //das Array wird nun zu einem string zusammengebaut
            StringBuilder sBuilder = new StringBuilder();
            
            //Schleife zum Umwandeln jedes byte in den hexadezimalen string
            for (int i = 0; i < data.Length; i++)
                sBuilder.Append(data[i].ToString("x2").ToLower());

            //rückgabestring, der die Zeichenfolge darstellt
            return sBuilder.ToString();
        }

        public static string Encrypt(string input) {
            if (string.IsNullOrEmpty(input))
                return "";
            DESCryptoServiceProvider desCSP = new DESCryptoServiceProvider();
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, desCSP.CreateEncryptor(bytes, bytes), CryptoStreamMode.Write);
            StreamWriter writer = new StreamWriter(cryptoStream);
            writer.Write(input);
            // The writer must flush before FlushFinalBlock, or text still buffered in it would
            // miss the final padded block.
            writer.Flush();
            cryptoStream.FlushFinalBlock();
            writer.Flush();
            // GetBuffer can return more bytes than were written, so only the first Length bytes
            // are encoded.
            return Convert.ToBase64String(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
        }

        public static string Decrypt(string input) {
            if (string.IsNullOrEmpty(input))
                return "";
            DESCryptoServiceProvider desCSP = new DESCryptoServiceProvider();
            // Input that is not valid Base64 throws a FormatException here.
            MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(input));
            CryptoStream cryptoStream = new CryptoStream(memoryStream, desCSP.CreateDecryptor(bytes, bytes), CryptoStreamMode.Read);
            StreamReader reader = new StreamReader(cryptoStream);
            return reader.ReadToEnd();
        }
    }
}
