#region Using

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;

using RENLAVO.SysDev.Architecture;  


#endregion

namespace RENLAVO.SysDev.System
{



    /// <summary>
    /// This service checks if process data id modified or not
    /// </summary>
    [DefaultService(false)]
    class IsProcessDataModified : SynchronousService
    {

        #region Private fields

        /// <summary>
        /// The DeviceBrick parent
        /// </summary>
        private readonly IDeviceBrick deviceBrick;

        private const string serviceId = "IsProcessDataModified";

        #endregion


        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner"></param>
        public IsProcessDataModified(ArchitectureLayer.Services.IServiceOwner serviceOwner)
            : base("IsProcessDataModified", serviceOwner)
        {
            deviceBrick = (IDeviceBrick)serviceOwner;

        }

        #endregion

   
        #region SynchronousService


        /// <summary>
        /// Executes service core code.
        /// </summary>
        /// <param name="arguments"> arguments. If existing </param>
        /// <returns>the result (if any) of the service </returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            IAttribute attrib = deviceBrick.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProcessParameterModified");
            
            object[] result;

            // A missing attribute is reported as "false".
            if (attrib != null)
            {
                result = new object[] { attrib.AsString() };
            }
            else
            {
                result = new object[] { "false" };
            }

            // Reading is destructive: the flag is reset to "false" after its value is taken, so a
            // second call reports "false" until the data changes again.
            if (attrib != null)
            {
                attrib.ChangeFrom(this, "false");

            }

            // The result is the attribute's text value, not a boolean.
            return result;//false / true

        }
        #endregion      
    }
}
