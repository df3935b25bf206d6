using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace DllLicenseMan.Utility
{
    public static class Encrypt
    {
        /// <summary>
        /// Used by both single-argument overloads. Text must be decrypted with the same value it
        /// was encrypted with.
        /// </summary>
        private static readonly string key = "ENCRYPTION_KEY_PLACEHOLDER";

        #region 文字列を暗号化する
        /// <summary>
        /// 文字列を暗号化する
        /// </summary>
        /// <param name="InputText">暗号化する文字列</param>
        /// <returns>暗号化された文字列</returns>
        public static string EncryptString(string InputText)
        {
            // Uses the class key as the password.
            return EncryptString(InputText, key);
        }
        #endregion
        #region 暗号化された文字列を復号化する
        /// <summary>
        /// 暗号化された文字列を復号化する
        /// </summary>
        /// <param name="InputText">暗号化された文字列</param>
        /// <returns>復号化された文字列</returns>
        public static string DecryptString(string InputText)
        {
            // Reverses the single-argument EncryptString by using the same class key.
            return DecryptString(InputText, key);
        }
        #endregion

        #region パスワード付きで文字列を暗号化する
        /// <summary>
        /// パスワード付きで文字列を暗号化する
        /// </summary>
        /// <param name="InputText">暗号化する文字列</param>
        /// <param name="Password">パスワード</param>
        /// <returns>暗号化された文字列</returns>
        public static string EncryptString(string InputText, string Password)
        {
            //RijndaelManagedオブジェクトを作成
            RijndaelManaged rijndael = new RijndaelManaged();

            //文字列をバイト型配列に変換する
            byte[] inputArray = UnicodeEncoding.Unicode.GetBytes(InputText);

            //共有キーと初期化ベクタを作成する
            byte[] key = ASCIIEncoding.ASCII.GetBytes(Password.Length.ToString());
            // The salt is the ASCII form of the password's length in decimal. For example, a
            // 12-character password gives the salt bytes of "12", which are 0x31 and 0x32. The
            // first 32 derived bytes become the key and the next 16 become the IV. DecryptString
            // must draw them in the same order.
            PasswordDeriveBytes passDerive = new PasswordDeriveBytes(Password, key);

            //暗号化するためのオブジェクトを作成
            ICryptoTransform encryptor = rijndael.CreateEncryptor(passDerive.GetBytes(32), passDerive.GetBytes(16));

            // The text is encoded as UTF-16 before encryption, so each character becomes two
            // plaintext bytes. The Base64 output grows accordingly.
            string encryptString = "";
            using (MemoryStream encryptStream = new MemoryStream())
            using (CryptoStream cryptStream = new CryptoStream(encryptStream, encryptor, CryptoStreamMode.Write))
            {
                //暗号化されたデータを書き出す
                cryptStream.Write(inputArray, 0, inputArray.Length);
                // Writes the padded final block into the memory stream. Without it, ToArray would
                // miss the last block of ciphertext.
                cryptStream.FlushFinalBlock();

                //暗号化されたデータを文字列に変換
                byte[] encryptBytes = encryptStream.ToArray();
                // Base64 turns the binary ciphertext into text that can be stored or passed as a
                // string.
                encryptString =  Convert.ToBase64String(encryptBytes);
            }

            //文字列を返す
            return encryptString;
        }
        #endregion

        #region パスワード付きで暗号化された文字列を復号化する
        /// <summary>
        /// パスワード付きで暗号化された文字列を復号化する
        /// </summary>
        /// <param name="InputText">暗号化された文字列</param>
        /// <param name="Password">パスワード</param>
        /// <returns>復号化された文字列</returns>
        public static string DecryptString(string InputText, string Password)
        {

            //暗号化された文字列の \0 を取り除く
            InputText = InputText.Replace("\0", "");
            // Once NUL characters are removed, an empty input is returned as an empty string
            // without any decryption. A null input throws at the Replace call above.
            if(InputText =="")return InputText;
            //暗号化された文字列をバイト型配列に変換する
            RijndaelManaged rijndael = new RijndaelManaged();
            // Input that is not valid Base64 throws FormatException here, and the method does not
            // catch it.
            byte[] encryptArray = Convert.FromBase64String(InputText);

            //共有キーと初期化ベクタを作成する
            byte[] key = ASCIIEncoding.ASCII.GetBytes(Password.Length.ToString());
            // The salt and the order of derivation match EncryptString, so the same password
            // reproduces the same key and IV.
            PasswordDeriveBytes passDerive = new PasswordDeriveBytes(Password, key);

            //復号化するためのオブジェクトを作成
            ICryptoTransform decryptor = rijndael.CreateDecryptor(passDerive.GetBytes(32), passDerive.GetBytes(16));

            string decryptString = "";
            // A wrong password usually fails the padding check while reading and throws
            // CryptographicException.
            using (MemoryStream decryptStream = new MemoryStream(encryptArray))
            using (CryptoStream cryptStream = new CryptoStream(decryptStream, decryptor, CryptoStreamMode.Read))
            {
                //復号化されたデータを取得する
                byte[] dec = new byte[encryptArray.Length];
                // Padding makes the ciphertext at least as long as the plaintext, so a buffer of
                // the ciphertext's length is big enough. Only totalTextLength bytes are decoded.
                int totalTextLength = cryptStream.Read(dec, 0, dec.Length);
                decryptString = UnicodeEncoding.Unicode.GetString(dec, 0, totalTextLength);

            }

            if (decryptString != null)
            {
                // Strips any NUL characters from the decoded text before returning it.
                return decryptString.Replace("\0", "");
            }

            return decryptString;
        }
        #endregion
    }
}
