using System;

namespace ExtGUILibrary.Panels.FlatGridPanel
{
  /// <summary>
  /// Event arguments carrying custom data.
  /// </summary>
  public class CustomDataEventArgs : EventArgs
  {
    #region Constructor

    /// <summary>
    /// The data is stored as an untyped object, so receivers must cast it themselves.
    /// </summary>
    public CustomDataEventArgs(object customData)
    {
      CustomData = customData;
    }

    #endregion

    #region Properties

    /// <summary>The custom data.</summary>
    public object CustomData { get; set; }

    #endregion
  }
}
