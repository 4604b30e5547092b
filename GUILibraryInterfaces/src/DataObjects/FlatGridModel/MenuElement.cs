/*
 * A serializable menu entry that carries only a MenuElementType, usable in IMenuItem lists.
 */
using System;

namespace GUILibraryInterfaces.DataObjects.FlatGridModel
{
    [Serializable]
    public class MenuElement : IMenuItem
    {
        public MenuElementType Type { get; set; }
    }
}
