using System.Collections.Generic;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.Common;

namespace GUILibraryInterfaces.LinkerWidgetToPM
{
    /// <summary>
    /// Widget whose PS* properties are bound to parameters-manager attributes by the screen loader.
    /// </summary>
    public interface IWidgetControl
    {
        Dictionary<string, PropertyModel> GetAttributesPropertiesList();

        void SetPropertiesSubscriber(IUIHandler guiHandler);

        void SetPropertyValue(string propertyName, object propertyValue);

        object GetPropertyValue(string propertyName);
    }
}
