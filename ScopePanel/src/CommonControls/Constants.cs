/*
 * Holds shared literal values for the common controls: character and string forms of the digits 0
 * and 1, default text and sizes for text boxes, small integer constants, key codes wrapped as
 * IntPtr values, and the state name and flag strings used with function states.
 */
using System;

namespace ScopePanel.CommonControls
{
    public static class Constants
    {
        public const char BYTE_0_AS_CHAR = '0';

        public const string BYTE_0_AS_STRING = "0";

        public const char BYTE_1_AS_CHAR = '1';

        public const string BYTE_1_AS_STRING = "1";

        public const string DEFAULT_TEXTBOX_VALUE = "0000";

        public const int TEXTBLOCK_WIDTH_16 = 4;

        public const int TEXTBLOCK_WIDTH_32 = 8;

        public const int TEXTBOX_HEIGHT = 20;

        public const int WIDTH_16 = 135;

        public const int WIDTH_32 = 255;

        public const int WIDTH_NUMERIC = 100;

        #region Manage struct width

        public const int Number_0 = 0;

        public const int Number_1 = 1;

        public const int Number_2 = 2;

        public const int Number_3 = 3;

        public const int Number_4 = 4;

        #endregion

        #region Function key

        /// <summary>
        /// IntPtr cannot be declared const, so these key values are static readonly fields,
        /// initialised once when the class is first used.
        /// </summary>
        public static readonly IntPtr BACK_KEY = new IntPtr(0X08);

        public static readonly IntPtr DEL_KEY = new IntPtr(0x2e);

        public static readonly IntPtr LEFT_KEY = new IntPtr(0x25);

        public static readonly IntPtr RIGHT_KEY = new IntPtr(0x27);

        public static readonly IntPtr UP_KEY = new IntPtr(0x26);

        public static readonly IntPtr DOWN_KEY = new IntPtr(0x28);

        #endregion
        /// <summary>
        /// State name passed to FunctionManager by the toggle services when they read or store a
        /// function's checked state.
        /// </summary>
        public const string STATUS_CHECKED = "Status.checked";
        public const string STATUS_TRUE = "true";
        public const string STATUS_FALSE = "false";
    }
}
