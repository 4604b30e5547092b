using System.Collections.Generic;

namespace ScopeGUI
{
    /// <summary>
    /// dydt plotter
    /// </summary>
    public class DyDt
    {
        /// <summary>
        /// calculate dydt from given x y data pairs (x, y)
        /// </summary>
        /// <param name="data">x, y data pairs</param>
        /// <returns>x, dydt pairs</returns>
        public Dictionary<double, double> CalcDyDt(Dictionary<double, double> data)
        {
            // Each result key is the x of the left point of a pair, so n input points give n-1
            // results and one or zero points give an empty dictionary.
            var results = new Dictionary<double, double>();
            Dictionary<double, double>.KeyCollection keys = data.Keys;
            Dictionary<double, double>.ValueCollection values = data.Values;
            var x = new double[keys.Count];
            var y = new double[values.Count];
            // The keys and values are copied out in the dictionary's enumeration order, not sorted
            // by x. Differences are taken between neighbours in that order.
            keys.CopyTo(x, 0);
            values.CopyTo(y, 0);
            for (int i = 0; i < x.Length; i++)
            {
                double dydt = 0;
                if (i < x.Length - 1)
                {
                    // This is a forward difference. For example (1,2) and (3,8) give
                    // (2-8)/(1-3)=3. Equal x values cannot occur because keys are unique.
                    dydt = (y[i] - y[i + 1])/(x[i] - x[i + 1]);
                    results.Add(x[i], dydt);
                }
            }
            return results;
        }
    }
}
