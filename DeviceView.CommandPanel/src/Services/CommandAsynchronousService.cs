/*
 * Asynchronous service registered under the fixed id CommandAsynchronousService for its owner,
 * whose run hooks do nothing. BeforeRun always returns true, OnRun is empty, and AfterRun returns
 * null whatever the interrupted flag.
 */
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

namespace DeviceView.CommandPanel.Services
{
    [DefaultService(true)]
    public class CommandAsynchronousService : AsynchronousService
    {
        public const string _ServiceId = "CommandAsynchronousService";

        /// <summary>
        /// The owner is handed to the base together with the fixed service id.
        /// </summary>
        public CommandAsynchronousService(IArchitectureElement serviceOwner) :
            base(_ServiceId, serviceOwner)
        {
        }

        public override bool BeforeRun(params object[] arguments)
        {
            return true;
        }

        public override object[] AfterRun(bool interupted, params object[]
                                                                   arguments)
        {
            return null;
        }

        protected override void OnRun(params object[] arguments)
        {
        }
    }
}
