using System;
using System.Windows.Forms;

#if UseNLog
    using NLog;
#endif

namespace GUIDeviceLibrary.SafetyPopup
{
    /// <summary>
    /// Defines the types of buttons to display a view
    /// </summary>
    [Obsolete("Use the DD.FM.Architecture.SafetyParams.ePopupButtonType type instead of this type", true)]
    public enum ePopupButtonType
    {
        Ok_Cancel = 0,
        AltF_Cancel = 1,
        Ok = 2
    };

    /// <summary>
    /// Defines the kind of safety message
    /// </summary>
    [Obsolete("Use the DD.FM.Architecture.SafetyParams.eSafetyType type instead of this type", true)]
    public enum eSafetyType
    {
        Danger,
        Warning,
        Caution,
        CautionWithoutExclam
    }
}
