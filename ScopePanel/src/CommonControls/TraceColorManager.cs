/*
 * Gives each new trace a palette colour that no other trace holds, by keeping taken colours as
 * ARGB integers. Callers mark a colour used when a trace takes it and unused when the trace goes
 * away.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ScopePanel.CommonControls
{
    /// <summary>
    /// Hands out trace colours that no other trace of the panel uses; the channel and trace widgets share one.
    /// </summary>
    public class TraceColorManager
    {
        private static readonly Color[] palette =
        {
            Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Magenta, Color.DarkCyan,
            Color.Brown, Color.Olive, Color.Purple, Color.Navy, Color.DeepPink, Color.SeaGreen
        };

        /// <summary>
        /// Keys are ARGB values, so Color.Red and Color.FromArgb(255, 255, 0, 0) count as the same
        /// colour. SetColorAsUsed stores each value at most once.
        /// </summary>
        private readonly List<int> usedColors = new List<int>();

        public Color GetUnUsedColor()
        {
            foreach (Color color in palette)
            {
                if (!IsColorUsed(color))
                    return color;
            }
            // Once every palette colour is taken, colours repeat by count: with 13 used, 13 % 12 =
            // 1 returns Red.
            return palette[usedColors.Count % palette.Length];
        }

        public bool IsColorUsed(Color color)
        {
            return usedColors.Contains(color.ToArgb());
        }

        public void SetColorAsUsed(Color color)
        {
            if (!IsColorUsed(color))
                usedColors.Add(color.ToArgb());
        }

        public void SetColorAsUnUsed(Color color)
        {
            usedColors.Remove(color.ToArgb());
        }
    }
}
