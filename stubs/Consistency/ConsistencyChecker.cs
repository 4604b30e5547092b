// Stand-in for the outside consistency library that the system device (RENLAVO.SysDev) calls on the
// product database's "ComponentsDatas" document. Its rules are not in the tree: the check reads
// the document and reports no error, so the system device goes on as with a consistent set.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Consistency
{
    /// <summary>
    /// An XML document as the checker reads it.
    /// </summary>
    public class XmlDocumentCom : XmlDocument
    {
    }

    /// <summary>
    /// Checks a components document.
    /// </summary>
    public class ConsistencyChecker
    {
        public ErrorList CheckConsistency(XmlDocument components)
        {
            return new ErrorList();
        }
    }

    /// <summary>
    /// The errors of a check: each has a code and the values that fill its message.
    /// </summary>
    public class ErrorList
    {
        private readonly List<KeyValuePair<int, string[]>> errors = new List<KeyValuePair<int, string[]>>();

        public bool hasErrors { get { return errors.Count > 0; } }

        public void Add(int code, params string[] values)
        {
            errors.Add(new KeyValuePair<int, string[]>(code, values));
        }

        /// <summary>
        /// Writes &lt;Errors&gt;&lt;Error code=".."&gt;&lt;Value value=".."/&gt;...&lt;/Error&gt;&lt;/Errors&gt; into the document.
        /// </summary>
        public void DumpToXml(XmlDocument document)
        {
            XmlElement root = document.CreateElement("Errors");
            foreach (KeyValuePair<int, string[]> error in errors)
            {
                XmlElement errorElement = document.CreateElement("Error");
                errorElement.SetAttribute("code", error.Key.ToString());
                foreach (string value in error.Value)
                {
                    XmlElement valueElement = document.CreateElement("Value");
                    valueElement.SetAttribute("value", value);
                    errorElement.AppendChild(valueElement);
                }
                root.AppendChild(errorElement);
            }
            document.AppendChild(root);
        }
    }

    /// <summary>
    /// Shows a check's report (RTF) with an OK button that closes its form.
    /// </summary>
    public class ErrorDialogPanel : UserControl
    {
        public ErrorDialogPanel(string rtfReport, Form parent)
        {
            Size = new Size(500, 350);
            RichTextBox report = new RichTextBox();
            report.ReadOnly = true;
            report.Dock = DockStyle.Fill;
            report.Rtf = rtfReport;
            Button ok = new Button();
            ok.Text = "OK";
            ok.Dock = DockStyle.Bottom;
            ok.Click += delegate { parent.Close(); };
            Controls.Add(report);
            Controls.Add(ok);
        }
    }
}
