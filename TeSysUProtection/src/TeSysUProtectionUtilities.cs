namespace TeSysUProtection
{
    /// <summary>
    /// Utilitary class
    /// </summary>
    public class TeSysUProtectionUtilities
    {
        /// <summary>
        /// Checks that the password holds at most four digits.
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public static bool IsValidPassword(string  password)
        {
            // Starts valid and only flips to false, so an empty string passes and is treated as a
            // valid password.
            bool _isValid = true;

            // More than four characters is rejected before any digit check, which keeps any
            // accepted value at or below 9999 and within a ushort.
            if (password.Length > 4)
            {
                _isValid = false;
            }
            else
            {
                foreach (char car in password)
                {
                    // Only ASCII '0' to '9' count; signs, spaces and other Unicode digits make the
                    // password invalid.
                    if (car < '0' || '9' < car)
                    {
                        // Once false the result stays false, so the remaining characters cannot
                        // change it.
                        if (_isValid == true)
                        {
                            _isValid = false;
                        }
                    }
                }
            }

            return _isValid;
        }

        #region CONSTANTES
        
        /// <summary>
        ///  Access by <c>FindPath</c> to cod parameter.
        /// </summary>
        public const string _CODPath = "MDL#DeviceParameters|CFG#Conf1|PRM#PARAMETERID_1|ATB#Value";

        /// <summary>
        ///  Access by <c>FindPath</c> to cod parameter address.
        /// </summary>
        public const string _CODPathAdress = "MDL#DeviceParameters|CFG#Conf1|PRM#PARAMETERID_1|ATB#mbAddress";

        ///<summary>
        /// Constant string describing the error message by default.
        /// {0} : Caller class, {1} : Current method where the exception raised.
        ///</summary>
        public const string _ErrorMsgCanNotReadToDevice = "{0}-{1} : can not read to the device";
	
        #endregion
        
    }
}
