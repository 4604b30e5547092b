using System;
using CommonDomain.WizardManager.Common;

namespace CommonDomain.WizardManager.Architecture
{
    /// <summary>
    /// IWizardProvider - Wizard Provider Interface Which is a must Implemented by Consumer
    /// </summary>
    public interface IWizardProvider
    {
        /// <summary>
        /// Must equal the Id of a configuration in the first parameter model for registration to
        /// succeed.
        /// </summary>
        string WizardSetId { get; }
        /// <summary>
        /// Setting Cancel on cancelArgs is the provider's way to stop the pending action.
        /// </summary>
        void OnBeforeAction(System.ComponentModel.CancelEventArgs cancelArgs, CommonDomain.WizardManager.Common.ACTIONTYPE actionType, string pageId, params Object[] userData);
        /// <summary>
        /// userData holds what the caller passes in, and the returned array goes back to the caller
        /// unchanged.
        /// </summary>
        Object[] OnAfterAction(ACTIONTYPE actionType, string pageId, params Object[] userData);
    }
}
