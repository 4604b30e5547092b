using System;
using System.Collections.Generic;
using System.Diagnostics;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;
using System.Globalization;

namespace ParametersManager.Tools
{
    /// <summary>
    /// Defines a class that will copy every element from a configuration to another.
    /// Attributes, parameters configurations will be copied from the source element to the destination element.
    /// A keyword could be defined to apply a renaming while copying.
    /// </summary>
    public sealed class ModelCopier
    {

        #region Attributes

        /// <summary>
        /// Source Keyword defines a keyword to replace in source ids.
        /// </summary>
        string sourceKeyword;

        /// <summary>
        /// Destination Keyword defines a keyword that replace the source one in ids of elements to copy.
        /// </summary>
        string destinationKeyword;

        #region Error Message 01
        const string _ErrorMsgCantFindAttributeProperty = "{0}-{1} : the property \"{2}\" can't be found in attribute \"{3}\".";
        const string _FunctionNameCopyAttribute = "CopyAttribute";
        #endregion Error Message 01

        #region Error Message 02
        const string _ErrorMsgCantFindParameterAttribute = "{0}-{1} : the attribute \"{2}\" can't be found in parameter \"{3}\".";
        const string _FunctionNameCopyParameter = "CopyParameter";
        #endregion Error Message 02

        #region Error Message 03
        const string _ErrorMsgCantFindConfigurationAttribute = "{0}-{1} : the attribute \"{2}\" can't be found in configuration \"{3}\".";
        const string _FunctionNameCopyConfiguration = "CopyConfiguration";

        const string _ErrorMsgCantFindConfigurationParameter = "{0}-{1} : the parameter \"{2}\" can't be found in configuration \"{3}\".";

        const string _ErrorMsgCantFindConfigurationSubConfiguration = "{0}-{1} : the sub configuration \"{2}\" can't be found in configuration \"{3}\".";
        #endregion Error Message 03

        #endregion Attributes

        #region Properties
        /// <summary>
        /// Gets or sets the source keyword.
        /// </summary>
        public string SourceKeyword 
        {
            get 
            {
                return sourceKeyword; 
            }
            set
            {
                sourceKeyword = value;
            }
        }

        /// <summary>
        /// Gets or sets the destination keyword.
        /// </summary>
        public string DestinationKeyword
        {
            get
            {
                return destinationKeyword;
            }
            set
            {
                destinationKeyword = value;
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Get the destination element name.
        /// This name is computed from the source element using the destination and source keywords.
        /// The source keyword is replaced by the destination keyword.
        /// </summary>
        /// <param name="elementId">Id of the source element.</param>
        /// <returns>Id of the element to copy.</returns>
        string GetDestinationElementName(string elementId)
        {
            string result = elementId;

            string elementName = elementId;

            // process the keyword :
            bool hasSourceKeyword = elementName.EndsWith("_" + SourceKeyword);
            if (hasSourceKeyword)
            {
                // Start of the "_" before the keyword: for "Speed_A", 7 - 1 - 1 = 5.
                int keywordStartIndex = elementName.Length - SourceKeyword.Length - "_".Length;
                result =
                    elementName.Substring(0, keywordStartIndex) + "_" + DestinationKeyword;
            }

            return result;
        }

        void CopyProperty(IAttribute sourceProperty, IAttribute destinationProperty)
        {
            destinationProperty.ChangeFromString(this, sourceProperty.AsString());
        }

        void CopyAttribute(IExtendedAttribute sourceAttribute, IExtendedAttribute destinationAttribute)
        {
            // The attribute's own value is copied before its properties; each property is then
            // matched by the renamed id.
            destinationAttribute.ChangeFromString(this, sourceAttribute.AsString());
            //query all the properties.
            IList<IAttribute> sourceProperties = sourceAttribute.GetProperties();
            foreach (IAttribute tmpProperty in sourceProperties)
            {
                string targetPropertyName = GetDestinationElementName(tmpProperty.Id);
                IAttribute targetProperty = destinationAttribute.GetProperty(targetPropertyName);
                Debug.Assert(targetProperty != null,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        _ErrorMsgCantFindAttributeProperty,
                        GetType().FullName,
                        _FunctionNameCopyAttribute,
                        targetPropertyName,
                        destinationAttribute.Id));
                CopyProperty(tmpProperty, targetProperty);
            }
        }

        void CopyParameter(IParameter sourceParameter, IParameter destinationParameter)
        {
            Dictionary<string, IExtendedAttribute> attributes = sourceParameter.GetAttributes();
            if (attributes != null)
            {
                foreach (KeyValuePair<string, IExtendedAttribute> tmpAttribPair in sourceParameter.GetAttributes())
                {
                    IExtendedAttribute sourceAttribute = tmpAttribPair.Value;
                    
                    //  There are some "sub attributes" in this collection. they must not be copied:
                    if (tmpAttribPair.Key != sourceAttribute.Id)
                        continue;
                    
                    //  The process...
                    string destinationAttributeName = GetDestinationElementName(sourceAttribute.Id);
                    IExtendedAttribute destinationAttribute = destinationParameter.GetAttribute(destinationAttributeName);
                    // A missing destination only triggers a debug assertion; CopyAttribute then
                    // fails on the null reference.
                    Debug.Assert(destinationAttribute != null,
                        string.Format(
                            CultureInfo.InvariantCulture,
                            _ErrorMsgCantFindParameterAttribute,
                            GetType().FullName,
                            _FunctionNameCopyParameter,
                            destinationAttributeName,
                            destinationParameter.Id));
                    CopyAttribute(sourceAttribute, destinationAttribute);
                }
            }
        }

        /// <summary>
        /// Copy a destination configuration.
        /// </summary>
        /// <param name="sourceConfiguration">Source configuration to copy.</param>
        /// <param name="destinationConfiguration">Destination configuration.</param>
        public void CopyConfiguration(IConfiguration sourceConfiguration, IConfiguration destinationConfiguration)
        {
            string destinationElementName; 
            //query all the attributes:
            Dictionary<string, IExtendedAttribute> attributes = sourceConfiguration.GetAttributes();
            if (attributes != null)
            {
                foreach (KeyValuePair<string, IExtendedAttribute> tmpAttribPair in attributes)
                {
                    IExtendedAttribute sourceAttribute = tmpAttribPair.Value;
                    //  There are some "sub attributes" in this collection. they must not be copied:
                    if (tmpAttribPair.Key != sourceAttribute.Id)
                        continue;

                    // process :
                    destinationElementName = GetDestinationElementName(sourceAttribute.Id);
                    IExtendedAttribute destinationAttribute = destinationConfiguration.GetAttribute(destinationElementName);
                    Debug.Assert(destinationAttribute != null,
                        string.Format(
                            CultureInfo.InvariantCulture,
                            _ErrorMsgCantFindConfigurationAttribute,
                            GetType().FullName,
                            _FunctionNameCopyConfiguration,
                            destinationElementName,
                            destinationConfiguration.Id));
                    CopyAttribute(sourceAttribute, destinationAttribute);
                }
            }

            //query all the parameters:
            IList<IParameter> parameters = sourceConfiguration.GetParameters();
            // Parameters are copied after configuration attributes, and sub configurations last,
            // recursively with the same renaming.
            foreach (IParameter tmpParameter in parameters)
            {
                destinationElementName = GetDestinationElementName(tmpParameter.Id);
                IParameter destinationParameter = destinationConfiguration.GetParameter(destinationElementName);
                Debug.Assert(destinationParameter != null,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        _ErrorMsgCantFindConfigurationParameter,
                        GetType().FullName,
                        _FunctionNameCopyConfiguration,
                        destinationElementName,
                        destinationConfiguration.Id));
                CopyParameter(tmpParameter, destinationParameter);
            }

            // Query all the subConfigurations
            IList<IConfiguration> subNodes = sourceConfiguration.GetSubConfigurations();
            foreach (IConfiguration tmpSubNode in subNodes)
            {
                destinationElementName= GetDestinationElementName(tmpSubNode.Id);
                IConfiguration destinationSubConfiguration = 
                    destinationConfiguration.GetSubConfiguration(destinationElementName);
                
                Debug.Assert(destinationSubConfiguration != null,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        _ErrorMsgCantFindConfigurationSubConfiguration,
                        GetType().FullName,
                        _FunctionNameCopyConfiguration,
                        destinationElementName,
                        destinationConfiguration.Id));
                
                // Recursion follows the source tree; the destination must contain a matching sub
                // configuration at every level.
                CopyConfiguration(tmpSubNode, destinationSubConfiguration);
            }

        }
        #endregion Methods

    }
}
