using System;
using System.Collections.Generic;
using System.Xml;
using RENLAVO.SysDev.System;

namespace TesysUSystemServices.PS2ConfigurationRecovery
{
    /// <summary>
    /// Holds the register values recovered from imported data
    /// </summary>
    class PS2RegisterInfoManager
    {
        private const String REGISTER = "Register";
        private const String ADDRESS = "Address";
        private const String LOCAL_VALUE = "LocalValue";

        /// <summary>
        /// The volatile field together with the second check inside the lock ensures only one
        /// instance is built when threads race.
        /// </summary>
        private static volatile PS2RegisterInfoManager instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// List of the recovered registers
        /// </summary>
        List<PS2RegisterInfo> ps2RegisterInfoList;

        /// <summary>
        /// Constructor
        /// </summary>
        private PS2RegisterInfoManager()
        {
            ps2RegisterInfoList = new List<PS2RegisterInfo>();
        }

        /// <summary>
        /// Single instance of the manager
        /// </summary>
        public static PS2RegisterInfoManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new PS2RegisterInfoManager();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Loads the registers from the imported XML data
        /// </summary>
        /// <param name="ps2ImportedData">Imported XML data</param>
        public void InitPS2RegisterInfoManager(String ps2ImportedData)
        {
            // Registers from a previous import are cleared before loading, even if this load then
            // fails.
            ResetPS2RegisterInfoManager();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(ps2ImportedData);
            // Throws NullReferenceException when there is no Registerlist element. Elements that
            // are not Register are skipped.
            foreach (XmlNode item in doc.SelectSingleNode("//Registerlist").ChildNodes)
            {
                if (item.Name.Equals(REGISTER))
                {
                    // A missing Address or LocalValue child leaves 0; a non-integer text makes
                    // Parse throw after earlier registers were already added.
                    int address = 0;
                    int localValue = 0;
                    foreach (XmlNode valueNode in item.ChildNodes)
                    {
                        if (valueNode.Name.Equals(ADDRESS))
                        {
                            address = int.Parse(valueNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        if (valueNode.Name.Equals(LOCAL_VALUE))
                        {
                            localValue = int.Parse(valueNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                    PS2RegisterInfo registerInfo = new PS2RegisterInfo(address, localValue);
                    ps2RegisterInfoList.Add(registerInfo);
                }
            }
        }

        /// <summary>
        /// Gets the value of a register
        /// </summary>
        /// <param name="address">Register address</param>
        /// <returns>The register value, 0 if not found</returns>
        public int GetPS2RegisterValue(int address)
        {
            foreach (PS2RegisterInfo item in ps2RegisterInfoList)
            {
                if (item.Address == address)
                {
                    return item.LocalValue;
                }
            }
            return 0;
        }


        /// <summary>
        /// Gets the values of consecutive registers
        /// </summary>
        /// <param name="baseAddress">Address of the first register</param>
        /// <param name="numberOfRegister">Number of registers</param>
        /// <returns>The register values</returns>
        public List<int> GetPS2RegisterValueSet(int baseAddress, int numberOfRegister)
        {
            List<int> registerValueSet = new List<int>();
            // Example: base 10 and count 3 read addresses 10, 11 and 12. A count of 0 or less
            // gives an empty list.
            for (int address = baseAddress; address < baseAddress + numberOfRegister; address++)
             {
                 registerValueSet.Add(GetPS2RegisterValue(address));
             }
            return registerValueSet;
        }

        /// <summary>
        /// Clears the registers
        /// </summary>
        public void ResetPS2RegisterInfoManager()
        {
            ps2RegisterInfoList.Clear();
        }


    }
}
