/*
 * Receives UI event messages for the synchronization status panel and forwards each recognized
 * EventInfo to the matching panel method. SetMessagesFromExternal filters the batch by exact type,
 * and SetEventInfoIdValue switches on the info id and converts the value to the argument type that
 * panel method takes.
 */
using System;
using KernelInterfaces.StructureComponents;
using KernelInterfaces.Techno;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Kernel;
using UIMessagesLibrary.UISpecificMessages;

namespace HMIDeviceLibrary.SynchronizationStatus
{
    internal class SynchronizationStatusHMIPresenter : HMIPresenter
    {
        #region Fields

        private SynchronizationStatusPanel synchronizationStatusPanel;

        #endregion

        #region Constructor

        public SynchronizationStatusHMIPresenter(string panelId, GUILibraryInterfaces.BaseClassContainer.PanelContainer panel)
            : base(panelId, panel)
        {
            // The panel must be a SynchronizationStatusPanel; the as conversion leaves the field
            // null for any other PanelContainer.
            this.synchronizationStatusPanel = panel as SynchronizationStatusPanel;
        }
        #endregion

        #region Presenter overrides
        public override void SetMessagesFromExternal(UiEventMessage[] eventMessages)
        {
            for (ushort nbMessage = 0; nbMessage < eventMessages.Length; nbMessage++)
            {
                // Only messages whose runtime type is exactly EventInfo are forwarded; subclasses
                // and other message types are skipped.
                if (eventMessages[nbMessage].GetType() == typeof(EventInfo))
                {
                    string eventId = ((EventInfo)eventMessages[nbMessage]).InfoId;
                    object value = ((EventInfo)eventMessages[nbMessage]).Value;

                    SetEventInfoIdValue(eventId, value);
                }
            }
        }
        #endregion
        #region Private Function
        /// <summary>
        /// Ids outside the four cases are ignored, and a value of the wrong type reaches the panel
        /// as null because of the as conversions.
        /// </summary>
        private void SetEventInfoIdValue(string id, object value)
        {
            switch (id)
            {
                case "OnSynchronizedLabelChanged":
                    this.synchronizationStatusPanel.OnSynchronizedLabelChanged(value as String);
                    break;
                case "OnNonSynchronizedLabelChanged":
                    this.synchronizationStatusPanel.OnNonSynchronizedLabelChanged(value as String);
                    break;
                case "OnSynchronizationChanged":
                    this.synchronizationStatusPanel.OnSynchronizationChanged(value as object[]);
                    break;
                case "OnRightAreaBitmapPathChanged":
                    this.synchronizationStatusPanel.OnRightAreaBitmapPathChanged(value as String);
                    break;
            }
        }
        #endregion
    }
}
