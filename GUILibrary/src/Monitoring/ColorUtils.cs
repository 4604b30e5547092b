using System.Drawing;

namespace GUILibrary.Controls.Monitoring
{
    /// <summary>
    /// Colour helpers that work per channel on 0..255 values.
    /// </summary>
    internal static class ColorUtils
    {
        // alpha is 0..1
        // result = bg + alpha * (fg - bg)
        internal static double BlendColour(double fg, double bg, double alpha)
        {
            // Linear blend clamped to 0..255. For example fg 100, bg 255, alpha 0.5 gives 177.5.
            double result = bg + alpha * (fg - bg);
            if (result < 0.0) result = 0.0;
            if (result > 255.0) result = 255.0;
            return result;
        }

        // Returns a color where the values of the existing Color can be tinted by 
        // a value in the range 0-200
        // Example:  StepColor(value, 100) - Returns same color
        //           StepColor(value, 200) - Returns color much paler (closer to white)
        //           StepColor(value, 0) -   Returns color much darker (closer to 
        //           black)
        internal static Color StepColor(Color clr, int alpha)
        {
            // 100 means no change, so the colour is returned as it is.
            if (alpha == 100) return clr;

            byte a = clr.A;
            byte r = clr.R;
            byte g = clr.G;
            byte b = clr.B;
            float bgColor = 0;

            // Clamped to 0..200, so s falls in -1..1.
            int Factor = System.Math.Min(alpha, 200);
            Factor = System.Math.Max(Factor, 0);
            double s = (double)(Factor - 100.0) / 100.0;
            if (s > 0)
            {
                // lighten
                bgColor = 255.0f;
                // Above 100 the colour blends toward white. For example alpha 150 gives s = 0.5; r
                // 100 then gives 177.5, truncated to 177.
                s = 1 - s;
            }
            else
            {
                // darken
                bgColor = 0.0f;
                // Below 100 the colour blends toward black. For example alpha 50 gives s = 0.5; r
                // 100 then gives 50.
                s = 1 + s;
            }
            r = (byte)BlendColour(r, bgColor, s);
            g = (byte)BlendColour(g, bgColor, s);
            b = (byte)BlendColour(b, bgColor, s);

            // Alpha is kept. The byte casts truncate fractions.
            return Color.FromArgb(a, r, g, b);
        }
    }
}
