using System;
using KernelInterfaces;


namespace TechnologicalKernel.Functions
{
    /// <summary>
    /// This class is used to serialize the informations exchanged between the TK (dtm side) and the HMI.
    /// </summary>
    [Serializable]
    public class HMIFunctionCall
    {
        /// <summary>
        /// The full qualified name of the classe (for instancd, the todo step)
        /// </summary>
        public string functionId;
        /// <summary>
        /// The prefailled argument used to (re)init the todo step in the HMI.
        /// </summary>
        public string operationPhase;

        /// <summary>
        /// Instances are marked serializable so they can be passed between the DTM side and the
        /// panel.
        /// </summary>
        public HMIFunctionCall(string functionId, string operationPhase)
        {
            this.functionId = functionId;
            this.operationPhase = operationPhase;
        }
    }
}
