/*
 * Marks every row of each /document/source element whose class is not TNetResourceSource with a
 * pixels attribute of 400. The document is changed in place, and the same object is returned. The
 * file constructor also creates a ConstraintsHandler, which loads constraints.xml; the XmlDocument
 * constructor does not.
 */
using System.Xml;

namespace LocalizationTools
{
	public class SlpFilter
	{
		private ConstraintsHandler constraintsHandler;
		private XmlDocument document = new XmlDocument();
		
		public SlpFilter(string file)
        {
			constraintsHandler = new ConstraintsHandler();
			document.XmlResolver = null;
			document.Load(file);
		}
		
		public SlpFilter(XmlDocument doc)
        {
			document = doc;
		}
		
		public XmlDocument AddPixelConstraint()
        {
			XmlNodeList listLang = document.SelectNodes("/document/lang");
			XmlNode langLastNode = listLang[listLang.Count - 1];
			
			// Rows under a TNetResourceSource source, and rows not directly under a source, are
			// left unmarked.
			XmlNodeList regexs = document.SelectNodes("/document/source[not(@class='TNetResourceSource')]/row");
			foreach(XmlNode singleString in regexs)
            {
				int nbPixel = 400;
				AddMaxPixel(singleString, document, nbPixel);
			}
			
			return document;
		}
		 
		
		/// <summary>
		/// XmlAttributeCollection.Append replaces any existing attribute of the same name, so
		/// running this twice leaves one pixels attribute per row.
		/// </summary>
		private void AddMaxPixel(XmlNode singleString, XmlDocument nodeGenerator, int nbPixel)
        {
			XmlAttribute att = nodeGenerator.CreateAttribute("pixels");
			att.Value = nbPixel.ToString();
			singleString.Attributes.Append(att);
        }
		
    }

}
