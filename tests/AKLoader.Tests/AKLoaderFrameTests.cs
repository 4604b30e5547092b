/*
 * Drives a shown AKLoaderFrame from the test thread, which owns it. One test logs an error from a
 * second thread and waits for it to reach the log box. The other toggles the multiprocess button
 * twice and reads the private dtmAppDomain field to check that the first click's domain is
 * unloaded.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AKLoader.Tests
{
    /// <summary>
    /// The architecture loader frame as the architecture's threads log to it.
    /// </summary>
    public class AKLoaderFrameTests
    {
        [Fact]
        public void ErrorLoggedFromAnotherThreadBeforeItsPageWasShownIsWrittenOnTheFramesThread()
        {
            using (var frame = new AKLoaderFrame())
            {
                frame.Show();
                TextBox errorLog = (TextBox)frame.Controls.Find("errorLog", true)[0];
                var architecture = new Thread(() => frame.LogMessage("Error", "KI_ErrorOccured"));
                architecture.Start();
                architecture.Join();
                // Pumps the message loop at most 100 times, 20 ms apart (about two seconds), so
                // that a write posted to the frame's thread can run; it stops as soon as the box
                // has text.
                for (int i = 0; i < 100 && errorLog.Text == ""; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }

                Assert.Equal("KI_ErrorOccured\r\n", errorLog.Text);
                Assert.False(errorLog.InvokeRequired);
            }
        }

        [Fact]
        public void MultiProcessClickedAgainUnloadsTheDomainItLeaves()
        {
            using (var frame = new AKLoaderFrame())
            {
                frame.Show();
                ToolStripItem multiprocess = ((ToolStrip)frame.Controls.Find("toolStrip1", true)[0]).Items["multiprocessCheckBt"];
                FieldInfo domainField = typeof(AKLoaderFrame).GetField("dtmAppDomain", BindingFlags.NonPublic | BindingFlags.Instance);

                multiprocess.PerformClick();
                AppDomain firstDomain = (AppDomain)domainField.GetValue(frame);
                multiprocess.PerformClick();

                // An unloaded AppDomain throws on FriendlyName, so any exception shows that the
                // first domain is gone. Whatever domain the field holds after the second click is
                // unloaded here.
                Assert.ThrowsAny<Exception>(() => firstDomain.FriendlyName);
                AppDomain.Unload((AppDomain)domainField.GetValue(frame));
            }
        }
    }
}
