/*
 * Turns text into Base64 DES ciphertext and back, using one ASCII key string as both DES key and
 * IV. Encrypt writes the UTF-8 bytes through a CryptoStream into memory and returns them as
 * Base64. Decrypt takes the same path in reverse, from Base64 to UTF-8 text. Each call builds its
 * own provider and streams, so an instance keeps only the key bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

class SELRALINCrypt
{
    /// <summary>
    /// The constructor replaces this array, so its length follows the key string.
    /// </summary>
    private byte[] Skey = new byte[8];

    /// <param name="strKey">Key length must be 8 byte.</param>
    public SELRALINCrypt(string strKey)
    {
        Skey = System.Text.Encoding.ASCII.GetBytes(strKey);
    }

    public string Encrypt(string p_data)
    {
        
        if (Skey.Length != 8)
            throw new Exception("Invalid key. Key length must be 8 byte.");

        DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
        DES.Key = Skey;
        DES.IV = Skey;

        MemoryStream memoryStream = new MemoryStream();
        CryptoStream encStream = new CryptoStream(memoryStream,
            DES.CreateEncryptor(), CryptoStreamMode.Write);

        byte[] byteData = Encoding.UTF8.GetBytes(p_data.ToCharArray());
        encStream.Write(byteData, 0, byteData.Length);
        // Writes the padded last block; without it the trailing bytes would be missing.
        encStream.FlushFinalBlock();

        return Convert.ToBase64String(memoryStream.ToArray());
    }

    public string Decrypt(string p_data)
    {
        DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
        DES.Key = Skey;
        DES.IV = Skey;

        MemoryStream memoryStream = new MemoryStream();
        CryptoStream encStream = new CryptoStream(memoryStream,
            DES.CreateDecryptor(), CryptoStreamMode.Write);

        byte[] byteData = Convert.FromBase64String(p_data);
        encStream.Write(byteData, 0, byteData.Length);
        encStream.FlushFinalBlock();

        return Encoding.UTF8.GetString(memoryStream.ToArray());
    }

}
