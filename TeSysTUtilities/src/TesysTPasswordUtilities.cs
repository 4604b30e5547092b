using System;

namespace TeSysTUtilities
{
    /// <summary>
    /// Rules of the device password, which the device holds as a number in one 16-bit register.
    /// </summary>
    public static class TesysTPasswordUtilities
    {
        /// <summary>
        /// Maximum number of digits of a password.
        /// </summary>
        public const int MAX_PASSWORD_LENGTH = 4;

        /// <summary>
        /// A password is 1 to 4 digits ("0000" included, written to remove the password).
        /// </summary>
        public static bool IsValidPassword(string password)
        {
            if (string.IsNullOrEmpty(password) || password.Length > MAX_PASSWORD_LENGTH)
            {
                return false;
            }
            foreach (char c in password)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
