/*
 * Lets a graphical service act as an IFunctionService by keeping the function model id given at
 * construction and exposing it read-only. The interface's Id must come from the GraphicalService
 * base, since it is not declared here.
 */
using ArchitectureLayer.Services;
namespace RENLAVO.SysDev.Device
{
    /// <summary>
    /// Graphical function/interpretation
    /// </summary>
    public abstract class GraphicalFunctionService : GraphicalService, IFunctionService
    {
        protected string functionModelId;

        protected GraphicalFunctionService(string myFunctionModelId, string serviceId, ArchitectureLayer.Services.IServiceOwner serviceOwner)
            : base(serviceId, serviceOwner)
        {
            this.functionModelId = myFunctionModelId;
        }

        public string FunctionModelId
        {
            get
            {
                return this.functionModelId;
            }

        }
    }
}
