/*
 * Loads data\constraints.xml from the folder that holds the executable, throwing if the file is
 * missing or malformed. isConstrained returns true for any context.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace LocalizationTools
{
    public class ConstraintsHandler
    {

		private XmlDocument doc = new XmlDocument();

        public ConstraintsHandler()
        {
            doc.Load(new System.IO.DirectoryInfo(System.Windows.Forms.Application.ExecutablePath).Parent.FullName.ToString() + "\\data\\constraints.xml");
        }
		
		public bool isConstrained(string context)
		{
			return true;
		}
    }

}
