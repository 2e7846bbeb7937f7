#region Directives
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
#endregion

namespace MimeTec.Applications.CEX.Managers
{
    /// <summary>
    /// Hashes and checks the login password, and rates a password's strength
    /// </summary>
    public static class SecurityManager
    {
        #region Methods
        /// <summary>Gets the Base64 SHA-256 hash of a password's text</summary>
        public static string GenerateKeyHash(object Password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] text = Encoding.UTF8.GetBytes(Convert.ToString(Password, CultureInfo.InvariantCulture));

                return Convert.ToBase64String(sha.ComputeHash(text));
            }
        }

        /// <summary>Gets whether a password matches the stored login hash; false while none is stored</summary>
        public static bool PasswordValid(object Password)
        {
            string hash = StorageManager.LoginHash;

            return !string.IsNullOrEmpty(hash) && hash == GenerateKeyHash(Password);
        }

        /// <summary>
        /// Rates a password from 0 to 100: 5 for each character up to 12 characters, and 10 for
        /// each kind of character it holds (lower case, upper case, digits, others)
        /// </summary>
        public static int PasswordStrength(string Password)
        {
            if (string.IsNullOrEmpty(Password))
                return 0;

            int kinds = (Password.Any(char.IsLower) ? 1 : 0) +
                (Password.Any(char.IsUpper) ? 1 : 0) +
                (Password.Any(char.IsDigit) ? 1 : 0) +
                (Password.Any(c => !char.IsLetterOrDigit(c)) ? 1 : 0);

            return Math.Min(Password.Length, 12) * 5 + kinds * 10;
        }
        #endregion
    }
}
