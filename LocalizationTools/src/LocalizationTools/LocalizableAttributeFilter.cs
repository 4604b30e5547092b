/*
 * Accepts an attribute only when its IsLocalizable property exists and reads true, and its
 * Category is not "Drive". A missing IsLocalizable means rejection, while a missing Category adds
 * no veto. customData is ignored, and subclasses chain onto this check through base.accepts.
 */
using System;
using Localization.Tools.Filter;
using ParametersManager.Valorizations.Attributes;

namespace LocalizationTools
{
	public class LocalizableAttributeFilter : IAttributeFilter 
	{
        #region IAttributeFilter Membres

        public virtual bool accepts(IExtendedAttribute attribute_p,object customData_p)
        {
            bool b = false;
            IAttribute prop = attribute_p.GetProperty("IsLocalizable");
            if (null != prop)
            {
                b = prop.AsBoolean();
                if (b)
                {
                    IAttribute category = attribute_p.GetProperty("Category");
                    if (null != category && "Drive".Equals(category.AsString()))
                    {                        
                        b = false;
                    }
                }
            }
            return b;
        }

        #endregion
	}
}
