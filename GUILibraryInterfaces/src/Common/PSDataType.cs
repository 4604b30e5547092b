/*
 * Holds a single string, DataType, which starts empty. The class attributes put it in the
 * PSProperties category with its own description when a property grid shows it.
 */
using System.ComponentModel;

namespace GUILibraryInterfaces.Common
{
    [Browsable(true),
    DefaultValue(0),
    Category("PSProperties"),
    Description("Specify the data type")]
    public class PSDataType
    {
        [Description("Specify the data type of the control")]
        public string DataType
        {
            get
            {
                return this.dataType;
            }
            set
            {
                this.dataType = value;
            }
        }
        private string dataType = "";
    }
}
