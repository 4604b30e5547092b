/*
 * Exposes the print data of a PrintableDataSetContextManager as a synchronous service. DoExecute
 * ignores its arguments and returns the manager's GetDataToPrint result as the only item of a
 * one-element array. The service keeps no state apart from the manager reference set at
 * construction.
 */
using System.Diagnostics;
using System.Globalization;

using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

namespace SYSATIX.PrintManager.Services
{
    /// <summary>
    /// This service return an xml string containing informations about every registered datas to print.
    /// </summary>
    [DefaultService(true)]
    internal class GetDataToPrintService : SynchronousService
    {
#region const and static

        protected const string _FunctionNameGetDataToPrintService = "GetDataToPrintService";
        protected const string _ParameterNameMyPrintableDataSetManager = "myPrintableDataSetManager";
        protected const string _ParameterNameMyServiceOwner = "myServiceOwner";
        protected const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";

#endregion   // const and static

#region member data

        /// <summary>
        /// Set once by the constructor and read on every DoExecute call, so a null manager would
        /// only fail when the service runs.
        /// </summary>
        protected readonly PrintableDataSetContextManager printableDataSetContextManager = null;

#endregion   // member data

#region constructor

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public GetDataToPrintService(PrintableDataSetContextManager myPrintableDataSetContextManager, IServiceOwner myServiceOwner)
            : base("GetDocumentation", myServiceOwner)
        {
            // Debug.Assert runs only in debug builds. The owner is not stored here; it is only
            // passed to the base class.
            Debug.Assert(myPrintableDataSetContextManager != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameGetDataToPrintService, _ParameterNameMyPrintableDataSetManager));
            Debug.Assert(myServiceOwner != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameGetDataToPrintService, _ParameterNameMyServiceOwner));
            printableDataSetContextManager = myPrintableDataSetContextManager;
        }

#endregion // constructor

#region Service Executing Methods

        /// <summary>
        /// The arguments are not used. Each call asks the manager again, so the result reflects the
        /// current selection.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            return new object[] { printableDataSetContextManager.GetDataToPrint() };
        }

#endregion   // Service Executing Methods
    }
}
