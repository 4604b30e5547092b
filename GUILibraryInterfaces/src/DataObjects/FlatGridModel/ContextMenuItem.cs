/*
 * A serializable context-menu entry with display text, an image path and a MenuElementType,
 * exposed as an IMenuItem.
 */
using System;

namespace GUILibraryInterfaces.DataObjects.FlatGridModel
{
    [Serializable]
    public class ContextMenuItem : IMenuItem
    {
        public string ItemText { get; set; }

        public string ItemImagePath { get; set; }

        public MenuElementType Type { get; set; }
    }
}
