namespace TesysUSystemServices.Loader
{
    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Services;

    /// <summary>
    /// Description of LoaderProtocol
    /// </summary>
    public class LoaderGetProtocolID : SynchronousService
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="LoaderGetProtocolID"/> class.
        /// </summary>
        /// <param name="serviceOwner">
        /// The serviceOwner.
        /// </param>
        public LoaderGetProtocolID(IArchitectureElement serviceOwner)
            : base("LoaderGetProtocolID", serviceOwner)
        {
        }

        /// <summary>
        /// DoExecute description.
        /// </summary>
        /// <param name="arguments">arguments to execute.</param>
        /// <returns>
        /// any.
        /// </returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Always reports the same protocol id, whatever the arguments.
            return new object[] { "IOC" };
        }
    }
}
