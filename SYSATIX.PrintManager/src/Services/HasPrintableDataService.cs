/*
 * Answers whether the page has printable data, as a small XML string, through an asynchronous
 * service. A run goes BeforeRun, then OnRun, then AfterRun, and the three share the
 * hasPrintableDatas field. BeforeRun resets the flag to false. OnRun scans the root sets of the
 * manager's activated context and sets the flag at the first one that has printable data. AfterRun
 * formats the flag into the returned XML.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

namespace SYSATIX.PrintManager.Services
{
    /// <summary>
    /// This service return a xml string indicating wether there is printable datas in any 
    /// component of the currently displayed page.
    /// </summary>
    [DefaultService(true)]
    internal class HasPrintableDataService : AsynchronousService
    {
#region const and static

        /// <summary>
        /// The public constant passed to the base constructor as this service's id.
        /// </summary>
        public const string _ServiceId = "HasPrintableDataAsynchronousService";
        private const string _ReturnedXmlStringFormat = "<HasPrintableDatasRet hasPrintableDatas=\"{0}\"/>";
        private const string _FunctionNameHasPrintableDataService = "HasPrintableDataService";
        private const string _ParameterNameMyPrintableDataSetManager = "myPrintableDataSetManager";
        private const string _ParameterNameMyServiceOwner = "myServiceOwner";
        private const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";

#endregion   // const and static

#region member data

        private readonly PrintableDataSetContextManager printableDataSetContextManager = null;
        /// <summary>
        /// This flag is shared by the three run phases. Without the reset in BeforeRun, a true from
        /// an earlier run would carry over into the next answer.
        /// </summary>
        private bool hasPrintableDatas = false;

#endregion   // member data

#region constructor

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public HasPrintableDataService(PrintableDataSetContextManager myPrintableDataSetContextManager, IServiceOwner myServiceOwner)
            : base(_ServiceId, myServiceOwner)
        {
            Debug.Assert(myPrintableDataSetContextManager != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameHasPrintableDataService, _ParameterNameMyPrintableDataSetManager));
            Debug.Assert(myServiceOwner != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameHasPrintableDataService, _ParameterNameMyServiceOwner));
            printableDataSetContextManager = myPrintableDataSetContextManager;
        }

#endregion // constructor

#region Service Executing Methods

        public override bool BeforeRun(params object[] arguments)
        {
            // Returning true lets the run continue.
            hasPrintableDatas = false;
            return true;
        }

        /// <summary>
        /// The interupted flag is not checked, so an interrupted run reports whatever OnRun had set
        /// before it stopped.
        /// </summary>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // The bool is formatted as True or False. For example, a hit gives
            // <HasPrintableDatasRet hasPrintableDatas="True"/>.
            String returnedString = string.Format(CultureInfo.InvariantCulture, _ReturnedXmlStringFormat, hasPrintableDatas);
            return new object[] { returnedString };
        }

        protected override void OnRun(params object[] arguments)
        {
            // With no activated context nothing is scanned, so the reply stays False.
            PrintableDataSetContext printableDataSetContext = printableDataSetContextManager.ActivatedContext;
            if (printableDataSetContext != null)
            {
                IList<PrintableDataSet> printableRootPageElemnts = printableDataSetContext.RootPrintableDataSetList;
                // Only the root sets are checked, each through its own HasPrintableDatas. The
                // count is read once, and the loop stops at the first true.
                for (int i = 0, printableRootPageElemntCount = printableRootPageElemnts.Count; i < printableRootPageElemntCount; ++i)
                {
                    if (printableRootPageElemnts[i].HasPrintableDatas)
                    {
                        hasPrintableDatas = true;
                        break;
                    }
                }
            }

        }
#endregion
    }
}
