/*
 * Internal tree-view enums naming area kinds (text or bitmap) and zones (left bitmap, right
 * bitmap, label).
 */
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView
{
    internal enum eAreaType
    {
        Text,
        Bitmap,
    }

    internal enum eZoneType
    {
        LeftBitmap,
        RightBitmap,
        Label,
    }
}
