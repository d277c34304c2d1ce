/*
 * Turns strings into one Base64 text and back with Rijndael, using a single fixed 32-byte key for
 * both directions. Encrypt emits the newly generated IV in Base64 followed by the Base64
 * ciphertext, and Decrypt splits that text at character 24 to recover both. Both methods return
 * null instead of throwing on bad input or any cryptographic error.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

    public class Encryption
    {
		private static byte[] key102     = {0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
        public Encryption()
        {
        }

		public static string Encrypt(string clearText)
        {
			if(clearText == null || clearText.Length == 0)	{
				return null;
			}

			try
			{
				byte[] clearBytes = Encoding.UTF8.GetBytes(clearText);
				
				using (MemoryStream ms = new MemoryStream())
				{
					// Each Rijndael.Create instance generates its own random IV, so the same text
					// encrypts differently on every call.
					using (Rijndael alg = Rijndael.Create())
					{
						alg.Key = key102;
						using (CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write))
						{
							cs.Write(clearBytes, 0, clearBytes.Length);
						}
						// The CryptoStream is disposed before ms.ToArray so the final padded block
						// is written; MemoryStream.ToArray still works after the stream is closed.
						string ivText = Convert.ToBase64String(alg.IV);
						string cipherText = Convert.ToBase64String(ms.ToArray());
						return string.Format("{0}{1}", ivText, cipherText);
						
					}
				}
			}
			catch(Exception)
			{
				return null;
			}
        }

		public static string Decrypt(string cipherText)
        {
			// A 16-byte IV takes 24 Base64 characters, so a text no longer than that cannot hold
			// any ciphertext.
			if (cipherText == null || cipherText.Length < 25)
			{
				return null;
			}
			
			try
			{
				byte[] ivBytes = Convert.FromBase64String(cipherText.Substring(0, 24));
				byte[] cipherBytes = Convert.FromBase64String(cipherText.Substring(24));
				
				using (MemoryStream ms = new MemoryStream())
				{
					using (Rijndael alg = Rijndael.Create())
					{
						alg.Key = key102;
						alg.IV = ivBytes;
						
						using (CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write))
						{
							cs.Write(cipherBytes, 0, cipherBytes.Length);
						}
						string clearText = Encoding.UTF8.GetString(ms.ToArray());
						return clearText;
					}
				}
			}
			catch(Exception)
			{
                return null;
            }
        }
    }
