/*
 * Verifies a license key against a mail address. The trimmed address is joined to the key's date
 * text, hashed with SHA-256, and checked against the key's Base64 RSA signature using the embedded
 * public key. Only a match returns the date text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace NanoTools.Proc.Approbate
{
    //ライセンスキー: 有効期限 (yyyyMMdd) + "-" + メールアドレスと有効期限への販売元の署名 (Base64)
    public static class Approbate
    {
        //販売元の公開鍵。秘密鍵は販売元だけが持つ
        private const string PublicKey =
            "<RSAKeyValue><Modulus>nRzNIGnIL/vxk6cvuadTHgPjZuOR3daQJ2fTxw4FSbTQzTtzz/b+1UJ1mfU2GYBo7nV00Sygo+9mTfKCFXv+AbP0U/Xo67eSilk7s+bLllrfoZpsJmpzkNV97f9X92WoZ9YofUQ/8KIjrDVN5yqrByxfFtXQS73JWEWlKhVWIvIwyPgH2wtM4RPKMRhGvgnKrKjlFJwd4wyUrvYQyPjcrHxihHFb6vZloSAR6J4hEuc1fbD4VaLAMyfJJj8a6neiL6eXXUCHFd88stg+A930wYWsK4jWM3By2cXrq6t6Ey5hf6bcYNpjw/uh7jGZoSj8oKLzK3OL6Dye86Y89eE19Q==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        //キーがメールアドレスに対して正しければ、キーが持つ有効期限を返す。正しくなければ空文字
        public static string Decode(string mail, string key)
        {
            if (string.IsNullOrWhiteSpace(mail) || string.IsNullOrWhiteSpace(key)) return string.Empty;

            // Base64 never contains a hyphen, so a key with more or fewer than one hyphen is
            // rejected; e.g. "20301231-sig" splits into "20301231" and "sig".
            var parts = key.Trim().Split('-');
            if (parts.Length != 2) return string.Empty;

            try
            {
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(PublicKey);
                    // The address keeps its letter case, so it must match the signed text exactly.
                    var data = Encoding.UTF8.GetBytes(mail.Trim() + parts[0]);
                    return rsa.VerifyData(data, "SHA256", Convert.FromBase64String(parts[1])) ? parts[0] : string.Empty;
                }
            }
            catch (FormatException)
            {
                return string.Empty;
            }
        }
    }
}
