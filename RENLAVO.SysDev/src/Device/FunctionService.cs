/*
 * Runs a subclass's function as a single asynchronous service run and reports its outcome as text.
 * BeforeRun always allows the run. OnRun stores the boolean from ExecuteFunction in a field, and
 * AfterRun reads that field to build a one-element result. Because the field links the two calls,
 * AfterRun must follow OnRun of the same run.
 */
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

namespace RENLAVO.SysDev.Device
{
    [DefaultServiceAttribute(true)]
    public abstract class FunctionService : AsynchronousServiceSingle, IFunctionService
    {
        /// <summary>
        /// Written by OnRun and read by AfterRun; it is the only state carried from one step to the
        /// next.
        /// </summary>
        private bool executionResult = false;
        protected string functionModelId;

        protected abstract bool ExecuteFunction();

        protected FunctionService(string myFunctionModelId, string serviceId, ArchitectureLayer.Architecture.IArchitectureElement serviceOwner)
            : base(serviceId, (IServiceOwner)serviceOwner)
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

        public override bool BeforeRun(params object[] arguments)
        {
            return true;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            string result = bool.FalseString;

            // Gives "True" only when the function succeeded and the run was not interrupted;
            // success with interrupted set gives "False".
            if (this.executionResult && !interupted)
            {
                result = bool.TrueString;
            }

            return new object[] { result };
        }

        protected override void OnRun(params object[] arguments)
        {
            // Resetting first means that if ExecuteFunction throws, the assignment below never
            // happens and AfterRun reports "False" rather than an earlier run's "True".
            this.executionResult = false;
            this.executionResult = ExecuteFunction();
        }
    }

    /// <summary>
    /// Defines an interface for a function service
    /// </summary>
    public interface IFunctionService
    {
        string Id { get; }

        /// <summary>
        /// Gets the id of the function model which executes with this service.
        /// </summary>
        string FunctionModelId { get; }
    }
}
