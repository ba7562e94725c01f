/*
 * Encrypts a string to Base64 text and decrypts such text back, using AES in CBC mode with PKCS7
 * padding. Both methods build the same settings from a UTF-8 key and an IV of 16 zero bytes.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace sample_visual_c_sharp_aes256_alrino_net
{
    class AES256Cipher
    {		
		public string AES_encrypt(string Input, string key)
        {
            RijndaelManaged aes = new RijndaelManaged();
            aes.KeySize = 256;
            aes.BlockSize = 128;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // The key's UTF-8 byte count decides the cipher. 32 bytes gives AES-256; 16 or 24
            // bytes are also accepted and replace the KeySize set above; other lengths throw.
            aes.Key = Encoding.UTF8.GetBytes(key);
            aes.IV = new byte[16];

            var encrypt = aes.CreateEncryptor(aes.Key, aes.IV);
            byte[] xBuff = null;
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, encrypt, CryptoStreamMode.Write))
                {
                    byte[] xXml = Encoding.UTF8.GetBytes(Input);
                    cs.Write(xXml, 0, xXml.Length);
                }

                // ToArray follows the inner using because disposing the CryptoStream writes the
                // final padded block. A 5-byte input yields 16 bytes and 24 Base64 characters, and
                // a 16-byte input yields 32 bytes.
                xBuff = ms.ToArray();
            }

			String Output = Convert.ToBase64String(xBuff);
			return Output;
        }

		public string AES_decrypt(string Input, string key)
        {
            RijndaelManaged aes = new RijndaelManaged();
            aes.KeySize = 256;
            aes.BlockSize = 128;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.UTF8.GetBytes(key);
            aes.IV = new byte[16];

            var decrypt = aes.CreateDecryptor();
            byte[] xBuff = null;
            using (var ms = new MemoryStream())
            {
				// Invalid Base64 ends here, and so does data that fails the padding check, as a
				// wrong key usually does. Either case is logged and returned as null, so callers
				// must check for null.
				try{
	                using (var cs = new CryptoStream(ms, decrypt, CryptoStreamMode.Write))
	                {
						byte[] xXml = Convert.FromBase64String(Input);
						cs.Write(xXml, 0, xXml.Length);
	                }
				}catch(System.SystemException e){
					UnityEngine.Debug.Log(e.Message);
					return null;
				}

                xBuff = ms.ToArray();
            }

			String Output = Encoding.UTF8.GetString(xBuff);
			return Output;
        }
    }
}
