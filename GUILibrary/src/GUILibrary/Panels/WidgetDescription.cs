using System;
using System.Collections.Generic;

namespace GUILibrary.Panels
{
    /// <summary>
    /// A widget type a dynamic panel may show, with the mappings of its PS properties.
    /// </summary>
    public class WidgetDescription
    {
        private readonly IList<WidgetMapping> mappingList = new List<WidgetMapping>();

        public string Id { get; set; }

        public string Label { get; set; }

        public Type WidgetType { get; set; }

        public IList<WidgetMapping> MappingList
        {
            get { return mappingList; }
        }
    }
}
