using System;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.LinkerWidgetToPM;

namespace GUILibraryInterfaces.Architecture
{
    /// <summary>
    /// Interface to permit to subscribe on property widget changed
    /// </summary>
    public interface IUIHandler
    {
        /// <summary>
        /// Called when property has changed (to update our logic in our modules)
        /// </summary>
        /// <param name="propertyName"></param>
        void OnWidgetPropertyChanged(IWidgetControl widget, String propertyName);
        /// <summary>
        /// Called when property has notified an Action has be requested by the HMI
        /// </summary>
        /// <param name="actionDescription"></param>
        void OnWidgetAction(IActionsControl widget,string eventName, ActionProperty action);
      

        /// <summary>
        /// Get absolute bin application path (containt translations, etc.)
        /// </summary>
        /// <returns>absolute bin application path</returns>
        object GetFullAbsoluteBinPath();
    }
}
