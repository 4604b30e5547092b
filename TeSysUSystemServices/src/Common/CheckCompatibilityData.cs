/*
 * Synchronous service that always reports a passing compatibility test. It ignores its arguments
 * and the owning device and returns a one-element array holding the Pass result.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;



namespace TesysUSystemServices.Common
{
    public class CheckCompatibilityData : SynchronousService
    {
        readonly SystemDeviceBrick systemDeviceBrick;

        public CheckCompatibilityData(IArchitectureElement serviceOwner)
            : base("CheckCompatibilityData", (IServiceOwner)serviceOwner)
        {                        
            // The cast means the owner must be a SystemDeviceBrick, or construction throws.
            this.systemDeviceBrick = (SystemDeviceBrick)serviceOwner;            
        }

        protected override object[] DoExecute(params object[] arguments)
        {                                    
            return new object[] { RENLAVO.SysDev.System.CompatibilityTestResult.Pass };
        }
    }
}
