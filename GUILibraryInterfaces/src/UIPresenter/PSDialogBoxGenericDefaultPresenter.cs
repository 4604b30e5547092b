/*
 * A dialog presenter whose external-request handler throws NotImplementedException, so only
 * "DialogResult" SetInfo requests succeed.
 */
using System;

using KernelInterfaces.Techno;

namespace GUILibraryInterfaces.UIPresenter
{
    public class PSDialogBoxGenericDefaultPresenter : PSDialogBoxGenericPresenter
    {
        public override UiResponseMessage TreatCurrentExternalRequest(UiRequestMessage request)
        {
            throw new NotImplementedException();
        }
    }
}
