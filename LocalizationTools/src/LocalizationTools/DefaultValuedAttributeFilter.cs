/*
 * Adds two rules to LocalizableAttributeFilter. After the base check passes, an attribute is kept
 * only if its string value is non-null. When a logger was supplied, a blank value is also
 * rewritten in place on the attribute and reported to StatTrad.
 */
using System;
using Localization.Tools;
using Localization.Tools.Filter;
using ParametersManager.Valorizations.Attributes;

namespace LocalizationTools
{
	/// <summary>
	/// Filtre les valeurs non définies
	/// </summary>
	public class DefaultValuedAttributeFilter : LocalizableAttributeFilter
	{
		private ILog logger = null;
		public DefaultValuedAttributeFilter(ILog log_p)
		{
			logger = log_p;
		}

		public override bool accepts(IExtendedAttribute attr_p, object customData)
		{		
			bool isLocalizable = base.accepts(attr_p, customData);
			if (isLocalizable)
			{
				//Mantis id: 8501
				//Gestion des Attributs vide
				isLocalizable = (attr_p.AsString() != null);

                // The logger only switches this rewrite on; without one, blank values are accepted
                // unchanged. A whitespace-only value such as "  " counts as blank.
                if ((attr_p.AsString() != null) && (attr_p.AsString().Trim().Length == 0) && logger != null)
				{
					// For parent id "Motor" and id "Speed", the new value is
					// "not_Def_Motor.Speed".
					attr_p.ChangeFromString(attr_p, "not_Def_" + attr_p.Parent.Id + "." + attr_p.Id);
                    string actorFileName = customData as string;
                    // customData must be a non-null string path here. "C:\data\x.xml" becomes
                    // "x.xml"; with no backslash, LastIndexOf gives -1 and the whole string is
                    // kept.
                    actorFileName = actorFileName.Substring(actorFileName.LastIndexOf('\\') + 1);
                    StatTrad.AddLabelSansDefaut(attr_p.Parent.Id + "." + attr_p.Id, actorFileName);

				}
			}		
			return isLocalizable;
		}
	}
}
