namespace TeSysUSystemServices.Connect
{
    #region "Using directives"


    using ArchitectureLayer.Architecture.Attributes;
    using ArchitectureLayer.Services;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Groups;
    using ParametersManager.Valorizations.Parameters;

    using RENLAVO.SysDev.Architecture;
    using RENLAVO.ProtMgr.Architecture;
    using GUIManager.Architecture;

    #endregion
    /// <summary>
    /// 
    ///   C L A S S   D E S C R I P T I O N 
    /// ====================================
    /// <para>
    /// This Service "WriteSynchronizedParameter" answers the write of synchronized parameters
    /// and always reports success.
    /// </para>
    /// ===  L I B R A R Y   I N F O    =========================
    /// <para>
    /// Name of the namespace : tesysusystemservices
    /// </para>
    /// </summary>
    [DefaultServiceAttribute(true)]
    public class WriteParamInDevice : SynchronousService
    {
        #region Constants
        private const string SERVICE_ID = "WriteSynchronizedParameter";
        #endregion
        #region Constructor

        /// <summary>
        /// 
        /// </summary>
        /// <param name="serviceOwner"></param>
        public WriteParamInDevice(IDeviceBrick serviceOwner) : base(SERVICE_ID, (IServiceOwner)serviceOwner)
        {
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// 
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected override object[] DoExecute(params object[] arguments)
        {
           
            // No parameter is written; the caller always receives a single true, whatever the
            // arguments are.
            return new object[1] { true };

          }
        #endregion
    }
}
