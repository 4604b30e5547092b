/*
 * Declares the user32 AnimateWindow function and its AW_* flag values, used to show or hide a
 * window with an animation.
 */
namespace formAnimation
{
    using System;
    using System.Runtime.InteropServices;

    public class WinAPI
    {
        public const int AW_ACTIVATE = 0x20000;
        public const int AW_BLEND = 0x80000;
        public const int AW_CENTER = 0x10;
        public const int AW_HIDE = 0x10000;
        public const int AW_HOR_NEGATIVE = 2;
        public const int AW_HOR_POSITIVE = 1;
        public const int AW_SLIDE = 0x40000;
        public const int AW_VER_NEGATIVE = 8;
        public const int AW_VER_POSITIVE = 4;

        /// <summary>
        /// dwTime is the animation length in milliseconds and dwFlags is a bitwise OR of AW_*
        /// values, for example AW_SLIDE | AW_HOR_POSITIVE; a nonzero return means success.
        /// </summary>
        [DllImport("user32.dll", CharSet=CharSet.Auto)]
        public static extern int AnimateWindow(IntPtr hwand, int dwTime, int dwFlags);
    }
}
