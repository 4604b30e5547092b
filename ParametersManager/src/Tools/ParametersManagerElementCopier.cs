/*
 * Copies chosen attribute values from the parameters of one configuration onto the same-id
 * parameters of another. Callers first register source-to-target attribute id pairs with
 * AddAttributeToCopy and may set groupToExclude. CopyConfiguration then maps the source parameters
 * by id, drops those listed in the excluded group, and hands each one that the target
 * configuration also holds to CopyParameter. CopyParameter copies every registered attribute as
 * its string form. The pairs and the excluded group stay in place across calls until Reset clears
 * them.
 */
using System.Collections.Generic;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using System.Diagnostics;
using System.Globalization;
using ParametersManager.Valorizations.Groups;

namespace ParametersManager.Tools
{
    public class ParametersManagerElementCopier
    {
        #region Data Attributes
        /// <summary>
        /// Keyed by source attribute id, with the target attribute id as the value, so one copier
        /// sends each source attribute to exactly one target.
        /// </summary>
        private readonly Dictionary<string, string> attributesToCopy = new Dictionary<string,string>();
        #endregion

        #region Public Methods

        #region Error Message 01
        const string _ErrorMsgCantFindParameterAttribute = "{0}-{1} : the attribute \"{2}\" can't be found in parameter \"{3}\".";
        const string _FunctionNameCopyParameter = "CopyParameter";
        #endregion Error Message 01

        /// <summary>
        /// When set, CopyConfiguration skips every source parameter whose id matches one of this
        /// group's parameters; when null, no parameter is skipped.
        /// </summary>
        public IGroup groupToExclude = null;

        public void Reset()
        {
            // Clears both the registered pairs and the excluded group, so the copier can be reused
            // for an unrelated copy.
            attributesToCopy.Clear();
            groupToExclude = null;
        }

        // this means that only the value is copied,
        // nothing is done about the possible values.
        public void AddAttributeToCopy(string sourceAttributeId, string targetAttributeId)
        {
            // Dictionary.Add throws ArgumentException if the same source id is registered twice; a
            // different target needs Reset first.
            attributesToCopy.Add(sourceAttributeId, targetAttributeId);
        }

        private void CopyProperty(IAttribute sourceProperty, IAttribute targetProperty)
        {
            targetProperty.ChangeFromString(this, sourceProperty.AsString());
        }

        private void CopyAttribute(IExtendedAttribute sourceAttribute, IExtendedAttribute targetAttribute)
        {
            // The value moves as its code string from AsString, and the bool returned by
            // ChangeFromString is not checked, so a value the target rejects leaves the target as
            // it was.
            targetAttribute.ChangeFromString(this, sourceAttribute.AsString());
        }

        public void CopyParameter(IParameter sourceParameter, IParameter targetParameter)
        {

            int length = attributesToCopy.Count;
            // With no registered pair, nothing is looked up or copied.
            if (length > 0)
            {
                foreach (KeyValuePair<string, string> pair in attributesToCopy)
                {
                    // The registered ids are used exactly as given; unlike ModelCopier, no keyword
                    // renaming takes place.
                    IExtendedAttribute attrToCopy = sourceParameter.GetAttribute(pair.Key);
                    Debug.Assert(attrToCopy != null,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        _ErrorMsgCantFindParameterAttribute,
                    this.GetType().FullName,
                        _FunctionNameCopyParameter,
                        pair.Key,
                        sourceParameter.Id));

                    IExtendedAttribute attributeToMod = targetParameter.GetAttribute(pair.Value);
                    Debug.Assert(attributeToMod != null,
                        string.Format(
                            CultureInfo.InvariantCulture,
                            _ErrorMsgCantFindParameterAttribute,
                            this.GetType().FullName,
                            _FunctionNameCopyParameter,
                            pair.Value,
                            targetParameter.Id));

                    CopyAttribute(attrToCopy, attributeToMod);
                }
            }
        }

        public void CopyConfiguration(IConfiguration sourceConfiguration, IConfiguration targetConfiguration)
        {
            /**** The point is to avoid copy of the parameters present in a group to exclude. ***/

            // Get the Parameters
            IList<IParameter> paramList = sourceConfiguration.GetParameters();

            // We generate a local dictionary to be able to remove the parameters present in the group
            IDictionary<string, IParameter> paramDict = new Dictionary<string, IParameter>();
            foreach (IParameter p in paramList)
            {
                // Add throws if two source parameters share an Id.
                paramDict.Add(p.Id, p);
            }

            // If groupToExclude is null -> do nothing
            IList<IParameter> groupParamList;
            if(groupToExclude != null)
            {
                groupParamList = groupToExclude.GetParameters();

                foreach (IParameter p in groupParamList)
                {
                    // Removing an id that is not in the map just returns false, so group
                    // parameters absent from the source change nothing.
                    paramDict.Remove(p.Id);
                }

            }

            // Use the dictionary used to remove some parameters and re-use them in the CopyParameters
            IParameter sourceParameter;
            IParameter targetParameter;

            foreach (KeyValuePair<string, IParameter> pair in paramDict)
            {
                sourceParameter = pair.Value;
                // The target is found by the source parameter's own id; a source parameter with no
                // counterpart is skipped. Only the direct parameter list is visited, never
                // sub-configurations or configuration attributes.
                targetParameter = targetConfiguration.GetParameter(sourceParameter.Id);
                if (targetParameter != null)
                {
                    CopyParameter(sourceParameter, targetParameter);
                }
            }
        }

        #endregion
    }
}
