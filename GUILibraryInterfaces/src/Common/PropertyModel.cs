/*
 * Holds one attribute's settings for editing in a property grid: a name, a hidden type string, an
 * operation flag and a creation order that is fixed once built. The converter below lets the grid
 * expand the object and show it on one line built from its name, type and operation.
 */
namespace GUILibraryInterfaces.Common
{
	using System;
	using System.ComponentModel;
    using System.Drawing.Design; 	
	using System.Globalization;

	// It allows the access to set and get Attribute values in the parameters of the ObjectPropertiesDialog box 
	[Browsable(true), DefaultValue(0), Category("PSProperties")]
	[TypeConverter(typeof(PropertyModelPropertyConverter)),Description("Specify Attribute properties according the Parameters Model")]
    public class PropertyModel : PSProperty
	{
		/// <summary>
		/// Both strings start empty, so a new instance shows blank name and type slots in the
		/// converter's text.
		/// </summary>
		private string attributeName = "" ; 
        private string attributeType = "" ; 
		private OperationValue operationValue = OperationValue.NoOperation;
		private int initOrder = 0;

		[Description("Specify Attribute Name according the Parameters Model")]
        public string AttributeName
		{
			get { return attributeName ;	}
			set { attributeName = value ; }
		}
        
        [Browsable(false)]
        [Description("Specify Attribute Type according the AttributeName")]
        public string AttributeType
		{
			get { return attributeType ;	}
			set { attributeType = value ; }
		}

		// It specifies the operation to value to be returned to investigator
		[Description("Specify the operation")]
		[Browsable(true)]
		public OperationValue Operation
		{
			get { return operationValue ;	}
			set { operationValue = value ; }
		}
		[Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int InitOrder 
		{
			get { return initOrder ; }
		}

		/// <summary>
		/// InitOrder has no setter, so the value given here can't be changed later.
		/// </summary>
		public PropertyModel(int initOrder)
		{
			this.initOrder = initOrder;
		}

		/// <summary>
		/// NoOperation is 0, the same value that operationValue starts with.
		/// </summary>
		public enum OperationValue
		{
			NoOperation = 0,
			NOT,
		};

        public override string ToString()
        {
            return "Attribute Properties";
        }
	}
    internal class  PropertyModelPropertyConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            object result = null;
            // Any value that isn't a PropertyModel fails this cast.
            PropertyModel pm = (PropertyModel)value;

            if (destType == typeof(string))
            {
                if (culture == null)
                    culture = System.Globalization.CultureInfo.CurrentCulture;

                // With list separator "," and values "Age", "Int32" and NoOperation, this gives
                // "Age, Int32, NoOperation".
                result = String.Join(culture.TextInfo.ListSeparator + " ", new string[] { pm.AttributeName, pm.AttributeType, pm.Operation.ToString() });
            }
            else
                result = base.ConvertTo(context, culture, value, destType);

            return result;
        }
    }
}
