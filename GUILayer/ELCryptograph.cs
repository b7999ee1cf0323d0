using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GUILayer
{
    /// <summary>
    /// The encoding of the values exchanged between the app and the LANTEBEX service (the service
    /// uses the same class), and of the signature files kept on the device. AES-256 in CBC mode
    /// with PKCS7 padding; text is UTF-8, and the cipher text travels as Base64. Key and IV are
    /// the same for app and service, so equal plain texts give equal cipher texts: CAppDB finds a
    /// stored reference by its encrypted form.
    /// </summary>
    public class ELCryptograph
    {
        private static readonly byte[] m_Key;
        private static readonly byte[] m_IV;

        static ELCryptograph()
        {
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes("MobileTrack/LANTEBEXComServiceCrX", Encoding.UTF8.GetBytes("ELCrypto"), 1000))
            {
                m_Key = derive.GetBytes(32);
                m_IV = derive.GetBytes(16);
            }
        }

        /// <summary>
        /// Null stays null (a nil element on the wire); "" gives the cipher text of no bytes.
        /// </summary>
        public string EncryptString(string sPlain)
        {
            if (sPlain == null)
                return null;
            return Convert.ToBase64String(EncryptFile(Encoding.UTF8.GetBytes(sPlain)));
        }

        /// <summary>
        /// Null or "" (no answer) gives "". Anything else must be a cipher text of EncryptString.
        /// </summary>
        public string DecryptString(string sCipher)
        {
            if (string.IsNullOrEmpty(sCipher))
                return "";
            return Encoding.UTF8.GetString(DecrypFile(Convert.FromBase64String(sCipher)));
        }

        public byte[] EncryptFile(byte[] data)
        {
            using (Aes aes = Aes.Create())
                return Transform(aes.CreateEncryptor(m_Key, m_IV), data);
        }

        public byte[] DecrypFile(byte[] data)
        {
            using (Aes aes = Aes.Create())
                return Transform(aes.CreateDecryptor(m_Key, m_IV), data);
        }

        private static byte[] Transform(ICryptoTransform transform, byte[] data)
        {
            using (transform)
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
                    cs.Write(data, 0, data.Length);
                return ms.ToArray();
            }
        }
    }
}
