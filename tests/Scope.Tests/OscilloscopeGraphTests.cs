/*
 * Builds a ScopeControl with one channel and one acquired present trace, sets a 4000-wide sampling
 * window and feeds it three points. Graph searches the control tree for the chart, so the test can
 * read the time axis range.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ExtGUILibrary.Tests;
using Oscilloscope.Graph;
using Oscilloscope.Graph.Components;
using Oscilloscope.Graph.Data;
using ScopeGUI;
using Xunit;

namespace Scope.Tests
{
    /// <summary>
    /// The oscilloscope graph as the trace widget drives it: a channel, its trace, then the recorded points.
    /// </summary>
    public class OscilloscopeGraphTests
    {
        private static GraphControl Graph(Control control)
        {
            // The search is depth first: each child is tested and then searched itself. The first
            // GraphControl found is returned, and null means the tree holds none.
            foreach (Control child in control.Controls)
            {
                GraphControl graph = child as GraphControl ?? Graph(child);
                if (graph != null)
                {
                    return graph;
                }
            }
            return null;
        }

        [Fact]
        public void TraceReachingTheEndOfTheWindowScrollsTheTimeAxisHalfAWindow()
        {
            UiThread.Run(() =>
            {
                ScopeControl scope = new ScopeControl();
                scope.AddChannel(new ChannelGraphInfo("Channel1", "Speed", "ms", "rpm", Color.Red));
                TraceGraphInfo trace = new TraceGraphInfo("Trace1", "Channel1", TraceAge.present, TraceType.Acquired);
                scope.AddTrace(trace, "Channel1");
                scope.SetTraceSamplingWindow(4000, 20000);

                // The last point, at 4000, reaches the end of the 0 to 4000 window. The axis
                // therefore moves by half a window (2000) to span 2000 to 6000.
                scope.UpdateTrace("Trace1", new Dictionary<double, double> { { 0, 10 }, { 2000, 30 }, { 4000, 20 } });

                // YMax is the largest value fed, 30.
                Assert.Equal(30, trace.YMax);
                Assert.Equal(new[] { 2000.0, 6000.0 }, new[] { Graph(scope).PrimaryXAxis.Range.Min, Graph(scope).PrimaryXAxis.Range.Max });
                // Scrolling drops the points that left the window.
                Assert.Equal(1, trace.Series.Points.Count);
            });
        }
    }
}
