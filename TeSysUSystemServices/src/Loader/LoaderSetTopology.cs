/*
 * Fills the temporary drive topology configuration of the owner device with a fixed drive
 * identification when the service executes. Each value is written as a string, and the service
 * reports true. Every path is built by appending a parameter and attribute suffix to a shared
 * model prefix. A separate helper can split a byte buffer into one 16-bit word for each
 * compatibility attribute path.
 */
namespace TesysUSystemServices.Loader
{
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;
    using ArchitectureLayer.Architecture;

    public class LoaderSetTopology : SynchronousService
    {
        /// <summary>
        /// This prefix is shared by every path below. The suffixes start with "|", so plain
        /// concatenation gives, for example,
        /// "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference".
        /// </summary>
        private const string _Model = "MDL#Topology|CFG#Drive_Temp";
        private const string ATT_DRIVE_REFERENCE_PATH = "|PRM#Drive_Identification|ATB#Drive_Reference"; 
        private const string ATT_DRIVE_SUPPLY_VOLTAGE_PATH = "|PRM#Drive_Identification|ATB#Drive_Supply Voltage";
        private const string ATT_DRIVE_NOMINAL_POWER_PATH = "|PRM#Drive_Identification|ATB#Drive_Nominal Power";
        private const string ATT_DRIVE_FIRMWARE_VERSION_PATH = "|PRM#Drive_Identification|ATB#Drive_Firmware Version";
        private const string ATT_DRIVE_DRIVE_NOMINAL_CURRENT_PATH = "|PRM#Drive_Identification|ATB#Drive_Nominal Current";
        private const string ATT_DRIVE_DRIVE_MAX_TRANSIENT_CURRENT_PATH = "|PRM#Drive_Identification|ATB#Drive_Max Transient Current";
 
        private const string DRIVE_REFERENCE_ATV12H018F1 = "ATV12H018F1";
        private const string SUPPLY_VOLTAGE_VALUE_100 = "100";
        private const string NOMINAL_POWER_VALUE_0_2 = "0.2";
        private const string FIRMWARE_VERSION_1_1IE01 = "V1.1IE01";
 
        //value retrieved on the device
        private static readonly string[] _CompatAttributes = new[]{
            "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#NVC",
            "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#VCAL",
            "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#C1CT",
            "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#PWVU",
            "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#PCN9",
            "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#PCNA",
            "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#PCNB",
            "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#SPN",
            "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#VGP",
            "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#VFD"
        };
 
        private readonly IDeviceBrick systemDevice;
 
        /// <summary>
        /// Initializes a new instance of the <see cref="LoaderSetTopology"/> class.
        /// </summary>
        /// <param name="serviceOwner">The serviceOwner.</param>
        public LoaderSetTopology(IArchitectureElement serviceOwner)
            : base("LoaderSetTopology", serviceOwner)
        {
            // The cast throws InvalidCastException if the owner is not an IDeviceBrick, so
            // construction fails before any execution.
            this.systemDevice = (IDeviceBrick)serviceOwner;
        }
 
        /// <summary>
        /// Writes the six identification attributes in a fixed order, with this service as the
        /// change source. The nominal current and maximum transient current attributes are given
        /// empty strings.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            //Drive_Reference
            systemDevice.ParametersManager.GetAttribute(_Model + ATT_DRIVE_REFERENCE_PATH).ChangeFromString(
                this, DRIVE_REFERENCE_ATV12H018F1);
 
            //Drive_Supply_Voltage
            systemDevice.ParametersManager.GetAttribute(_Model + ATT_DRIVE_SUPPLY_VOLTAGE_PATH).ChangeFromString(
                this, SUPPLY_VOLTAGE_VALUE_100);
 
            //Drive_Nominal_Power
            systemDevice.ParametersManager.GetAttribute(_Model + ATT_DRIVE_NOMINAL_POWER_PATH).ChangeFromString(
                this, NOMINAL_POWER_VALUE_0_2);
 
            //Firmware_Version
            systemDevice.ParametersManager.GetAttribute(_Model + ATT_DRIVE_FIRMWARE_VERSION_PATH).ChangeFromString(
                this, FIRMWARE_VERSION_1_1IE01);
 
            //Drive_Nominal_Current
            systemDevice.ParametersManager.GetAttribute(_Model + ATT_DRIVE_DRIVE_NOMINAL_CURRENT_PATH).ChangeFromString(
                this, "");

            //Drive_Max_Transient_Current
            systemDevice.ParametersManager.GetAttribute(_Model + ATT_DRIVE_DRIVE_MAX_TRANSIENT_CURRENT_PATH).ChangeFromString(
                this, "");
 
            // The same success array is returned on every run that does not throw, because the
            // results of the ChangeFromString calls are never read.
            return new object[] { true };
        }
 
        /// <summary>
        /// Converts the bytes array in a ushort array
        /// </summary>
        /// <param name="compatData">The compatibility info in bytes array</param>
        /// <returns>The ushort compatibility array.</returns>
        private ushort[] parseCompatData(byte[] compatData)
        {
            // The array holds one word per entry of _CompatAttributes, so the input must hold at
            // least 20 bytes or BitConverter throws.
            ushort[] result = new ushort[_CompatAttributes.Length];
 
            for (int i = 0; i < _CompatAttributes.Length; i++)
            {
                // Word i comes from bytes 2i and 2i+1 in the platform byte order; for example, i =
                // 3 reads bytes 6 and 7.
                result[i] = System.BitConverter.ToUInt16(
                    compatData,
                    (i * 2));
            }
 
            return result;
        }
    }
}
