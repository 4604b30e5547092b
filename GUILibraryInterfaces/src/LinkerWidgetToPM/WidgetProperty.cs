/*
 * An immutable pair of a widget control and a graphic property name. HMIPresenter.Initialize uses
 * it as a dictionary key, and because it is a struct, default equality compares both fields.
 */
using GUILibraryInterfaces.Common;

using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.UIPresenter;
using ArchitectureLayer.Architecture;
using KernelInterfaces;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;

namespace GUILibraryInterfaces.LinkerWidgetToPM
{
    public struct WidgetProperty
    {
        private readonly string propertyName;
        private readonly IWidgetControl widget;

        /// <summary>
        /// Stores both values; neither can change after construction.
        /// </summary>
        public WidgetProperty(IWidgetControl widgetConrol, string graphicPropertyName)
        {
            this.widget = widgetConrol;
            this.propertyName = graphicPropertyName;
        }

        public IWidgetControl Widget
        {
            get
            {
                return this.widget;
            }
        }

        public string PropertyName
        {
            get
            {
                return this.propertyName;
            }
        }
    }
}
