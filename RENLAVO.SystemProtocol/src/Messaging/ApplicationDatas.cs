/*
 * Mutable result holder for application messaging: a success flag, an error message and code, raw
 * bytes and decoded objects, each exposed as a plain get/set property.
 */
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    class ApplicationDatas
    {
        #region fields
        /// <summary>
        /// Message texts exposed as public constants next to the result fields.
        /// </summary>
        public const string BAD_RESULT_SIZE = "Bad result size";

        public const string NOT_ENOUGH_ARGUMENTS = "Not enough arguments";

        /// <summary>
        /// The defaults describe a result not yet filled in: unsuccessful, an empty message, error
        /// code -1, and no bytes or objects.
        /// </summary>
        private bool success = false;
        private string errorMessage = "";
        private int errorCode = -1;
        private byte[] datas;
        private object[] objects;

        public object[] Objects
        {
            get { return objects; }
            set { objects = value; }
        }

        public bool Success
        {
          get { return success; }
          set { success = value; }
        }
        
        public string ErrorMessage
        {
          get { return errorMessage; }
          set { errorMessage = value; }
        }
        
        public byte[] Datas
        {
          get { return datas; }
          set { datas = value; }
        }
        
        public int ErrorCode
        {
          get { return errorCode; }
          set { errorCode = value; }
        }
        
        #endregion fields

        #region constructors
        public ApplicationDatas()
        {
        }
        #endregion constructors
    }
}
