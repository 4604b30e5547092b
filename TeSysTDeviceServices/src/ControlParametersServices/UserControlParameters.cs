using ParametersManager.Valorizations.Attributes;

namespace TeSysTDeviceServices.ControlParametersServices
{
	/// <summary>
	/// The parameters to control
	/// </summary>
    public class UserControlParameters
    {        
        /// <summary>
        /// All five fields are typed object, so a caller can store a value of any type and must
        /// cast it back when reading.
        /// </summary>
        private object paramCode;
        private object paramValue;
        private object paramValueLastError;
        private object paramValueLastErrorMessage;
        private object paramLockStatus;
        /// <summary>
        /// The numeric values are fixed explicitly, from 0 to 3, so a stored LastError keeps its
        /// meaning if members are reordered.
        /// </summary>
        public enum LastErrorCodes
        {
            /// <summary>The parameter code is not defined in the parameter list to write.</summary>
            ParameterDoesNotExists = 0,
            /// <summary>The value is readonly in the device.</summary>
            ParameterIsReadOnly = 1,  
            /// <summary>The value is out of min / max range</summary>
            ParameterValueisOutOfRange = 2,  
            /// <summary>The value is empty</summary>
            ParameterValueisEmpty = 3,            
        }

        /// <summary>
        /// The parameter code. For example, "KRPV_Evolution_Selection" or "FaultySensorSetting_B1"
        /// </summary>
        public object ParameterCode
        {
            get { return this.paramCode; }
            set { this.paramCode = value; }
        }        
        /// <summary>
        /// The parameter Value. All value are object type.
        /// </summary>
        public object ParameterValue
        {
            get { return this.paramValue; }
            set { this.paramValue = value; }
        }     
        /// <summary>
        /// The write code's result for each parameter. This member is null if the write was sucessfull.
        /// </summary>
        public object LastError
        {
            // LastError is typed object rather than LastErrorCodes, so any value can be stored
            // here and a reader has to check its type before casting.
            get { return this.paramValueLastError; }
            set { this.paramValueLastError = value; }
        }
        /// <summary>
        /// The write error message. This member is null if the write was sucessfull.
        /// </summary>
        public object LastErrorMessage
        {
            get { return this.paramValueLastErrorMessage; }
            set { this.paramValueLastErrorMessage = value; }
        }
        /// <summary>
        /// Indicate if the lock status was enable for all write operations.
        /// </summary>
        public object ParameterLockStatus
        {
            get { return this.paramLockStatus; }
            set { this.paramLockStatus = value; }
        }
    }
}
