using System;

namespace TeSysTUtilities
{
    /// <summary>
    /// This class contains implementation of the methods performing the operation on eth2 Ip Address
    /// </summary>
    public sealed class IPAddressUtilities
    {
        #region Public Methods

        /// <summary>
        /// This method will validate ip address.
        /// </summary>
        /// <param name="sIPAddress">Ip address</param>
        /// <returns>true if valid ipaddress otherwise false</returns>
        public static bool ISValidIPAddress(String sIPAddress)
        {
            // A null string throws here instead of returning false.
            string[] splitIP = sIPAddress.Split('.');
            // Anything other than exactly four dot-separated parts is rejected; "1.2.3" and
            // "1.2.3.4.5" both fail.
            if (splitIP.Length != 4)
            {
                return false;
            }
            else
            {
                // Each part must parse as a byte, i.e. 0 to 255. An empty part, as in "1..2.3",
                // fails the parse.
                foreach (string strIPByte in splitIP)
                {
                    byte byteIP;
                    // Byte.TryParse allows surrounding white space and a leading sign, so " 1" and
                    // "+1" pass.
                    if (!Byte.TryParse(strIPByte, out byteIP))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion Public Methods
    }
}
