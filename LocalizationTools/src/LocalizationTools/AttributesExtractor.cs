/*
 * Walks a parameters model and collects the attributes that pass optional filters. Traversal
 * starts at the model's root groups and root configurations and recurses into subgroups and
 * subconfigurations. Every accepted attribute, whether it belongs to a group, a configuration or a
 * parameter, ends in storeAttribute. That method appends the attribute to a list and builds a
 * StringData keyed by its Path. Filters are read during the walk, so they must be set before
 * extractAttributesFromModel; a null filter accepts everything, and customData is handed unchanged
 * to every filter call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Localization.Tools;
using Localization.Tools.Filter;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Architecture;

namespace LocalizationTools
{
	internal class AttributesExtractor
	{
		#region private fields...

		/// <summary>
		/// Every stored attribute in visit order, with duplicates kept. GetAttributes returns this
		/// same list, so callers see later additions.
		/// </summary>
		private IList<ParametersManager.Valorizations.Attributes.IExtendedAttribute> attributes = new List<ParametersManager.Valorizations.Attributes.IExtendedAttribute>();
		/// <summary>
		/// One StringData per attribute Path. A later attribute with the same path overwrites the
		/// earlier entry, so this can hold fewer items than the attributes list.
		/// </summary>
		private Dictionary<string, StringData> attrs = new Dictionary<string, StringData>();
		private IAttributeFilter attributeFilter;
		private IParameterFilter paramFilter;
		private IGroupFilter groupFilter;
		/// <summary>
		/// Passed as the second argument to every filter's accepts; the one-argument constructor
		/// leaves it null.
		/// </summary>
		private object customData;

		private ILog logger;
		#endregion


		public AttributesExtractor(ILog logger_p)
		{
			this.logger = logger_p;
		}

		public AttributesExtractor(ILog logger_p, object customData_p)
		{
			this.logger = logger_p;
			this.customData = customData_p;
		}

		#region public properties...
		/// <summary>
		/// Live view of the dictionary's values, in no order this class guarantees.
		/// </summary>
		public ICollection<StringData> stringDatas
		{
			get { return attrs.Values; }
		}

		#endregion

		#region public accessors...
		public IList<ParametersManager.Valorizations.Attributes.IExtendedAttribute> GetAttributes()
		{
			return attributes;
		}

		public void setParamFilter(IParameterFilter paramFilter_p)
		{
			this.paramFilter = paramFilter_p;
		}

		public void setAttributeFilter(IAttributeFilter attFilter_p)
		{
			this.attributeFilter = attFilter_p;
		}

		public void setGroupFilter(IGroupFilter groupFilter_p)
		{
			this.groupFilter = groupFilter_p;
		}
		#endregion

		#region public methods...
		/// <summary>
		/// Can be called for several models in turn; results accumulate and are never cleared.
		/// </summary>
		public void extractAttributesFromModel(IModel model_p)
		{
			//recursive groups extraction
			new List<IGroup>(model_p.GetRootGroups()).ForEach(this.addLocalizableAttributesFromGroup);

			//recursive configurations parameters extraction
			new List<IConfiguration>(model_p.GetRootConfigurations()).ForEach(this.addLocalizableAttributesFromConfig);
		}
		#endregion

		#region private methods...

		private void addLocalizableAttributesFromConfig(IConfiguration config_p)
		{
			// Subconfigurations are visited before this configuration's own attributes and
			// parameters, so their entries are stored first. Configurations themselves pass
			// through no filter.
			new List<IConfiguration>(config_p.GetSubConfigurations()).ForEach(this.addLocalizableAttributesFromConfig);
			
			
			Dictionary<string, ParametersManager.Valorizations.Attributes.IExtendedAttribute> configAttributes = config_p.GetAttributes();
			if (configAttributes != null)
			{

				new List<ParametersManager.Valorizations.Attributes.IExtendedAttribute>(configAttributes.Values).ForEach(this.addLocalizableAttribute);
			}
				// Parameters are visited even when the configuration has no attribute dictionary.
				new List<ParametersManager.Valorizations.Parameters.IParameter>(config_p.GetParameters()).ForEach(this.addLocalizableAttributesFromParameter);
			
		}
		private void addLocalizableAttributesFromGroup(IGroup group_p)
		{
			// A rejected group is skipped together with all of its subgroups. Only a group's
			// subgroups and attributes are read here.
			if (groupFilter == null || groupFilter.accepts(group_p, customData))
			{
				
				new List<IGroup>(group_p.GetSubgroups()).ForEach(this.addLocalizableAttributesFromGroup);

				Dictionary<string, ParametersManager.Valorizations.Attributes.IExtendedAttribute> groupAttributes = group_p.GetAttributes();
				if (groupAttributes != null)
				new List<ParametersManager.Valorizations.Attributes.IExtendedAttribute>(groupAttributes.Values).ForEach(this.addLocalizableAttribute);

			}
		}

		/// <summary>
		/// Shared sink for group, configuration and parameter attributes; only the attribute filter
		/// applies at this step.
		/// </summary>
		private void addLocalizableAttribute(ParametersManager.Valorizations.Attributes.IExtendedAttribute attr_p)
		{
			if (attributeFilter == null || attributeFilter.accepts(attr_p, customData))
			{
				this.storeAttribute(attr_p);

			}
		}
				
		private void addLocalizableAttributesFromParameter(ParametersManager.Valorizations.Parameters.IParameter param_p)
		{
			if (paramFilter == null || paramFilter.accepts(param_p, customData))
			{

				Dictionary<string, ParametersManager.Valorizations.Attributes.IExtendedAttribute> parameterAttributes = param_p.GetAttributes();
				if (parameterAttributes != null)
					new List<ParametersManager.Valorizations.Attributes.IExtendedAttribute>(parameterAttributes.Values).ForEach(this.addLocalizableAttribute);
			}
		}

        private void storeAttribute(ParametersManager.Valorizations.Attributes.IExtendedAttribute attr_p)
		{
			attributes.Add(attr_p);

            string path = attr_p.Path;
            

            // A null value does not match the empty-string test below, so it is stored as null.
            string value = attr_p.AsString();
            ParametersManager.Valorizations.Attributes.IAttribute description = attr_p.GetProperty("Description");

            // Gestion des Labels sans défaut
            if (value == "")
            {
                // An empty value gets a placeholder. For path "A.B" with no Category, or a
                // Category other than "Drive", the value becomes "not_Def_A.B" and the path is
                // reported to StatTrad with an empty file name. A "Drive" category gets the fixed
                // text "Drive Parameter" and is not reported.
                ParametersManager.Valorizations.Attributes.IAttribute category = attr_p.GetProperty("Category");
                if (category == null || !"Drive".Equals(category.AsString()))
                {
                    value = "not_Def_" + path;
                    StatTrad.AddLabelSansDefaut(path, "");
                }
                else
                {
                    value = "Drive Parameter";
                }
            }

            StringData sd = new StringData();
			sd.Id = path;
            sd.OrgValue = value;
			// A missing Description yields an empty comment rather than null.
			sd.Comment = (description == null)? "" : description.AsString();
			attrs[path] = sd;
		}
		#endregion


	}
}
