/*
 * A property-grid value holding one string, identifierPanel, which starts as
 * "PANEL_TO_REFERENCED". ExpandableObjectConverter lets the grid open it so that string can be
 * edited.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;

namespace GUILibraryInterfaces.Common
{
	[Category("PS_PROPERTIES"),
	TypeConverterAttribute(typeof(ExpandableObjectConverter))]
	public class PSReferencedPanel : PSProperty
	{
		[Browsable(true), Description("Specify the referenced panel")]
		public string identifierPanel 
		{
			get
			{
				return this.referencedPanel;
			}
			set
			{
                this.referencedPanel = value;
			}
		}

		private string referencedPanel = "PANEL_TO_REFERENCED";
	}
}
