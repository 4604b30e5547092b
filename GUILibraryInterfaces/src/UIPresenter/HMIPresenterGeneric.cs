/*
 * A concrete presenter that uses the base handling of incoming events unchanged. Its
 * async-completion hook throws NotImplementedException, so any response arriving through
 * SendRequestAsync fails.
 */
using System;

using GUILibraryInterfaces.BaseClassContainer;
using KernelInterfaces.Techno;
using GUILibraryInterfaces.LinkerWidgetToPM;


namespace GUILibraryInterfaces.UIPresenter
{
    class HMIPresenterGeneric : HMIPresenter
    {
        public HMIPresenterGeneric(string panelId, PanelContainer panelContainer)
            :base(panelId, panelContainer )
        {            
        }

		public override void SetMessagesFromExternal(UiEventMessage[] eventMessages)
		{
			base.SetMessagesFromExternal( eventMessages );
		}

		protected override void NotifyAsyncRequestFinish(UiResponseMessage[] responseMessages)
		{
			throw new NotImplementedException();
		}
    }
}
