/*
 * Supplies the attribute names used to fill FDT document variables when a device parameter table
 * is printed. GetFdtDocumentVariableMapping chooses a mapping from the path prefix of the
 * inherited m_elementToPrint. There is one set for the SCREEN_SET group, a smaller one for
 * SCREEN_FLTSTS, and null for any other path.
 */
using System.Collections.Generic;

using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using System;


namespace TeSysUDeviceServices.DataToPrint
{
    public class PrintParametersDevice : GetParameterTableToPrint
    {
        public PrintParametersDevice(DeviceBrick serviceOwner)
            : base(serviceOwner)
		{}
		

		protected override Comparer<IParameter> ParameterComparer
		{
			get { return null; }
		}
		
		
		class IParameterComparer : Comparer<IParameter>
		{
			public override int Compare(IParameter x , IParameter y)
			{
				IExtendedAttribute mnemo1 = x.GetAttribute("Mnemo");
				IExtendedAttribute mnemo2 = y.GetAttribute("Mnemo");
				if (mnemo1 != null && mnemo2 != null)
					return mnemo1.AsString().CompareTo(mnemo2.AsString());
				else
					return x.Id.CompareTo(y.Id);
			}
		}
        /// <summary>
        /// Returns the attribute name whose value fills the given document variable, or null when
        /// the current element's path or the variable has no mapping. For example,
        /// FdtDocVar_Display gives CurrentValue under SCREEN_SET but Value under SCREEN_FLTSTS.
        /// </summary>
        protected override string GetFdtDocumentVariableMapping(eFdtDocVariable fdtDocVariable)
        {
            string result = null;

            // The two prefixes differ right after SCREEN_, so at most one of the two blocks can
            // assign result. A path matching neither keeps the initial null.
            if (m_elementToPrint.Path.StartsWith("MDL#DeviceParameters|GRP#SCREEN_SET"))
            {
                switch (fdtDocVariable)
                {
                    case eFdtDocVariable.FdtDocVar_Name:
                        result = "LongLabel";
                        break;
                    case eFdtDocVariable.FdtDocVar_Display:
                        result = "CurrentValue";
                        break;
                    case eFdtDocVariable.FdtDocVar_LowerRange:
                        result = "MinValue";
                        break;
                    case eFdtDocVariable.FdtDocVar_UpperRange:
                        result = "MaxValue";
                        break;
                    case eFdtDocVariable.FdtDocVar_StatusFlag:
                        result = "Modified";
                        break;
                    default:
                        result = null;
                        break;
                }
            }
            // Only name, display and status are mapped here. Range variables and any others fall
            // through this switch, which has no default, and so stay null.
            if (m_elementToPrint.Path.StartsWith("MDL#DeviceParameters|GRP#SCREEN_FLTSTS"))
            {
                switch (fdtDocVariable)
                {
                    case eFdtDocVariable.FdtDocVar_Name:
                        result = "LongLabel";
                        break;
                    case eFdtDocVariable.FdtDocVar_Display:
                        result = "Value";
                        break;
                    case eFdtDocVariable.FdtDocVar_StatusFlag:
                        result = "Status";
                        break;
                }

            }
            return result;
        }

    }
}
