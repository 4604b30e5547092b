using System.Collections.Generic;
using Jigfdt.COMInterop;
using Jigfdt.Fdt100;
using System.Windows.Forms;
using Xunit;
using ExtGUILibrary.Tests;

namespace Dtm.Tests
{
    /// <summary>
    /// The frame's side of the FDT calls: the container that records what the DTM tells it, and
    /// the property bag that holds the DTM's saved data.
    /// </summary>
    public class FrameDouble : IFdtContainer, IDtmEvents, IDtmEvents2, IFdtActiveX, IFdtActiveX2, IFdtDialog, UCOMIPropertyBag
    {
        public readonly EventList Events = new EventList();
        public readonly Dictionary<string, object> Bag = new Dictionary<string, object>();

        public bool LockDataSet(string systemTag) { Events.Add("LockDataSet"); return true; }
        public bool SaveRequest(string systemTag) { Events.Add("SaveRequest"); return true; }
        public bool UnlockDataSet(string systemTag) { Events.Add("UnlockDataSet"); return true; }
        public void OnApplicationClosed(string invokeId) { Events.Add("OnApplicationClosed"); }
        public void OnDownloadFinished(string invokeId, bool success) { Events.Add("OnDownloadFinished " + success); }
        public void OnErrorMessage(string systemTag, string errorMessage) { Events.Add("OnErrorMessage " + errorMessage); }
        /// <summary>
        /// As the frame does, the functions are listed again on each functions-changed event (into Lists, unless null).
        /// </summary>
        public void OnFunctionChanged(string systemTag)
        {
            Events.Add("OnFunctionChanged");
            if (Lists == null) return;
            string functions = Dtm.GetFunctions("<FDT operationPhase=\"engineering\"/>");
            lock (Lists) Lists.Add(functions);
        }
        public void OnInvokedFunctionFinished(string invokeId, bool success) { Events.Add("OnInvokedFunctionFinished " + success); }
        public void OnOnlineStateChanged(string systemTag, bool onlineState) { Events.Add("OnOnlineStateChanged " + onlineState); }
        public void OnParameterChanged(string systemTag, string parameterDescription) { Events.Add("OnParameterChanged"); }
        public void OnPreparedToRelease(string systemTag) { Events.Add("OnPreparedToRelease"); }
        public void OnPreparedToReleaseCommunication(string systemTag) { Events.Add("OnPreparedToReleaseCommunication"); }
        public void OnProgress(string systemTag, string title, short percent, bool showProgressBar) { }
        public void OnUploadFinished(string invokeId, bool success) { Events.Add("OnUploadFinished " + success); }
        public void OnStateChanged(string systemTag, string dtmState) { Events.Add("OnStateChanged"); }

        public bool OpenActiveXControlRequest(string systemTag, string functionCall) { Events.Add("OpenActiveXControlRequest " + functionCall); return true; }
        /// <summary>
        /// A DTM's dialog box, answered as a user would: its ActiveX is shown, the button of that
        /// text clicked, and the window released as the frame releases it.
        /// </summary>
        public bool OpenDialogActiveXControlRequest(string systemTag, string functionCall)
        {
            Events.Add("OpenDialogActiveXControlRequest");
            // As a frame does, the ActiveX's ProgId is asked first: the DTM loads the dialog's screen there.
            Assert.EndsWith(".ActiveX", ((IDtmActiveXInformation)Dtm).GetActiveXProgId(functionCall));
            System.Action answer = () =>
            {
                var activeX = new TeSysUDtm.Kernel.TeSysUHMIActiveX();
                using (var window = new Form())
                {
                    Assert.True(activeX.Init(System.Guid.NewGuid().ToString(), functionCall, Dtm));
                    window.Controls.Add(activeX);
                    window.Show();
                    if (DialogChoice != null) ((RadioButton)activeX.Controls.Find(DialogChoice, true)[0]).Checked = true;
                    if (DialogFileName != null) activeX.Controls.Find("fileNameCombo", true)[0].Text = DialogFileName;
                    DialogUse?.Invoke(activeX);
                    Find(activeX, DialogAnswer).PerformClick();
                    Assert.True(activeX.PrepareToRelease());
                    activeX.OnReadyToRelease();
                }
            };
            // Asked from a screen on the UI thread (its forms there need no Invoke), the dialog is shown on it, as the frame does.
            if (Application.OpenForms.Count > 0 && !Application.OpenForms[0].InvokeRequired) answer(); else UiThread.Run(answer);
            return true;
        }

        public IDtm Dtm;
        public List<string> Lists;
        public string DialogAnswer = "OK";
        /// <summary>The name of a radio button of the dialog to check before answering.</summary>
        public string DialogChoice;
        /// <summary>The file name to type in a file dialog before answering.</summary>
        public string DialogFileName;
        /// <summary>What the user does in the dialog before answering.</summary>
        public System.Action<Control> DialogUse;

        private static Button Find(Control parent, string text)
        {
            foreach (Control control in parent.Controls)
            {
                Button button = control as Button ?? (control.HasChildren ? Find(control, text) : null);
                if (button != null && button.Text == text) return button;
            }
            return null;
        }

        public bool CloseActiveXControlRequest(string invokeId) { Events.Add("CloseActiveXControlRequest"); return true; }
        /// <summary>
        /// A DTM's message, answered with its default button, as a user pressing Enter would.
        /// </summary>
        public string UserDialog(string systemTag, string userMessage)
        {
            Events.Add("UserDialog " + userMessage);
            string answer = System.Text.RegularExpressions.Regex.Match(userMessage, "messageDefault=\"(\\w+)\"").Groups[1].Value;
            return "<FDT xmlns=\"x-schema:FDTUserMessageSchema.xml\"><FDTUserMessage resultMessage=\"" + answer + "\" resultStatus=\"OK\" /></FDT>";
        }

        public void Read(string pszPropName, out object pVar, UCOMIErrorLog pErrorLog)
        {
            Bag.TryGetValue(pszPropName, out pVar);
        }

        public void Write(string pszPropName, ref object pVar)
        {
            Bag[pszPropName] = pVar;
        }
    }

    /// <summary>
    /// What the DTM told the frame, in order. The DTM tells it from its own threads (a functions-changed event on a
    /// thread of its own, a function's end on the function's), so each add, clear and read holds the list's lock: two
    /// adds at once on a plain list can lose one, and a wait for a function's end then runs out.
    /// </summary>
    public class EventList : IEnumerable<string>
    {
        private readonly List<string> items = new List<string>();
        public void Add(string item) { lock (items) items.Add(item); }
        public void Clear() { lock (items) items.Clear(); }
        public bool Contains(string item) { lock (items) return items.Contains(item); }
        public bool Exists(System.Predicate<string> match) { lock (items) return items.Exists(match); }
        /// <summary>A copy, so that the list can grow while it is read.</summary>
        public IEnumerator<string> GetEnumerator() { lock (items) return new List<string>(items).GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
