/*
 * Turns a configuration tree into DataNode rows for the attributes grid. BuildChildNodes first
 * builds a node for each sub-configuration, recursing into it. It then adds one attribute row for
 * the configuration and one for each of its parameters, each keyed by the element's Id and
 * starting with a synthesized Id string attribute. Duplicate keys are not stored: they are written
 * to the debug output and the first entry is kept.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using System.Collections.Generic;
using System.Diagnostics;

namespace ModelViewerControl.Dialog
{
    internal class CFGNode : DataNode
    {
        private readonly IConfiguration configuration;

        /// <summary>
        /// The display name puts "Config : " before the Id, and the path is the configuration's
        /// own.
        /// </summary>
        public CFGNode(IConfiguration configuration) :
            base("Config : " + configuration.Id, configuration.Path)
        {
            this.configuration = configuration;
        }

        public override void BuildChildNodes()
        {
            foreach (var subConfiguration in configuration.GetSubConfigurations())
            {
                var node = new CFGNode(subConfiguration);
                node.BuildChildNodes();
                AddChild(node);
            }

            var attrs = new Dictionary<string, IAttribute>();
            var stringAttribute = new StringAttribute(new StringType(), "Id", false, configuration.Id);
            // Id is added before the configuration's own attributes, so an attribute that is also
            // named Id is reported as a duplicate and the synthesized one is shown.
            attrs.Add(stringAttribute.Id, stringAttribute);

            var configAttributes = configuration.GetAttributes();
            if (configAttributes != null)
                foreach (var attribute in configAttributes)
                    if (!attrs.ContainsKey(attribute.Key))
                        attrs.Add(attribute.Key, attribute.Value);
                    else
                        Debug.WriteLine("CFGNode:BuildChildNodes config attribute:" + attribute.Key +
                                        " is defined several times for the configuration:" + configuration.Path);

            // Dictionary.Add throws when the key is already present, so BuildChildNodes runs only
            // once per node unless Clear is called in between.
            attributes.Add(configuration.Id, attrs);

            foreach (var parameter in configuration.GetParameters())
            {
                var d = new Dictionary<string, IAttribute>();
                stringAttribute = new StringAttribute(new StringType(), "Id", false, parameter.Id);
                d.Add(stringAttribute.Id, stringAttribute);

                var parameterAttributes = parameter.GetAttributes();
                if (parameterAttributes != null)
                    foreach (var attribute in parameterAttributes)
                        if (!d.ContainsKey(attribute.Key))
                            d.Add(attribute.Key, attribute.Value);
                        else
                            Debug.WriteLine("CFGNode:BuildChildNodes param attribute:" + attribute.Key +
                                            " is defined several times for the parameter:" + parameter.Path);
                // Parameter rows share this dictionary with the configuration row. A parameter
                // whose Id equals the configuration's Id, or an earlier parameter's Id, is
                // skipped.
                if (!attributes.ContainsKey(parameter.Id))
                    attributes.Add(parameter.Id, d);
                else
                    Debug.WriteLine(
                        "One Parameter Id is used several time in the same model -> Not Managed by ModelViewer. The parameter: " +
                        parameter.Path + " can not be displayed");
            }
        }
    }
}
