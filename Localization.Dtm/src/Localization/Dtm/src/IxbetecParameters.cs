/*
 * Loads an XML file and collects every parameterID attribute under
 * /labels/parameters/parameterLabels. It then acts as a parameter filter that accepts a parameter
 * only when its Id is not in that list and it carries no mbAddress attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Localization.Tools.Filter;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;

namespace Localization.Dtm.src
{
    public class IxbetecParameters : IParameterFilter
    {
        XmlDocument doc = new XmlDocument();
        private static readonly String MB_ADDRESS_ATTRIBUTE = "mbAddress";
        List<String> altiParams = new List<String>();

        public IxbetecParameters(String file_p)
        {
            doc.Load(file_p);
            extractParameters();
        }

        private void extractParameters()
        {
            XmlNodeList paramNodes = doc.SelectNodes("/labels/parameters/parameterLabels/@parameterID");

            foreach (XmlNode paramNode in paramNodes)
            {
                addParamName(paramNode);
            }

        }

        private void addParamName(XmlNode node_p)
        {
            altiParams.Add(node_p.Value);
        }

        
        bool IParameterFilter.accepts(IParameter param_p, object customData_p)
        {
            // Both tests must pass: a listed Id rejects at once, and otherwise an mbAddress
            // attribute rejects. customData_p is not used.
            bool flag = !altiParams.Contains(param_p.Id);

            if (flag)
            {
                flag = param_p.GetAttribute(MB_ADDRESS_ATTRIBUTE) == null;
            }

            return flag;
        }

    }
}
