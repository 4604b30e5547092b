/*
 * Builds or refreshes a Parameter from its descriptor by filling in one attribute per attribute
 * descriptor. Valorize pushes the descriptor onto the shared context, runs Fill, then pops it, so
 * nested valorizators can read Context.Parameter while the parameter is being filled. Fill hands
 * each non-static attribute to a new AttributeValorizator that shares this context, the root
 * valorizator and the data getter. Static attributes are instead looked up on the descriptor's
 * OwnerOfStaticAttributes and reused when found.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

#pragma warning disable 1591

namespace ParametersManager.Valorizators
{
    /// <summary>
    /// The objects of this class provide tools to valorize the attributes of a parameter
    /// </summary>
    internal sealed class ParameterValorizator : Valorizator
    {
        /// <summary>
        /// Source of stored attribute data, handed to each AttributeValorizator that Fill creates;
        /// it stays null until the write-only ParameterDataGetter property is set.
        /// </summary>
        private IParameterSetDatasGetter parameterDataGetter = null;

        public ParameterValorizator(IValorizationContext myValorizationContext, Valorizator rootValorizator) : base(myValorizationContext, rootValorizator){}

        public IParameterSetDatasGetter ParameterDataGetter
        {
            set { parameterDataGetter = value; }
        }

        /// <summary>
        /// Shortcut that always builds a new Parameter, because no existing instance is passed.
        /// </summary>
        public Parameter Valorize(IParameterDescriptor parameterDescriptor)
        {
            return Valorize(null, parameterDescriptor);
        }

        /// <summary>
        /// Returns null when the descriptor is null, even if an existing parameter was given;
        /// otherwise it returns the existing instance refilled in place, or a new Parameter whose
        /// id is taken from the descriptor.
        /// </summary>
        public Parameter Valorize(Parameter existingParameter, IParameterDescriptor parameterDescriptor)
        {
            Parameter readParameter = null;
             
            if (parameterDescriptor != null)
            {
                if (existingParameter != null)
                {
                    readParameter = existingParameter;
                }
                else
                {
                    readParameter = new Parameter(parameterDescriptor.Id, parameterDescriptor);
                }

                // The push and pop bracket Fill so that Context.Parameter names this descriptor
                // only while its attributes are valorized.
                Context.PushParameter(parameterDescriptor);

                Fill(readParameter, parameterDescriptor);

                Context.PopParameter();
            }

            return readParameter;
        }

        private void Fill(Parameter parameter, IParameterDescriptor parameterDescriptor)
        {
            // Locking on the descriptor keeps another thread filling from the same descriptor from
            // running the assignment of OwnerOfStaticAttributes and the lookup that follows it at
            // the same time as this one.
            lock (parameterDescriptor)
            {
                IDictionary<IExtendedAttributeDescriptor, IDataType> attributeDescriptors = parameterDescriptor.GetAttributeDescriptors();

                // A new attribute valorizator is made on each Fill call and shares this context
                // and root valorizator.
                AttributeValorizator attributeValorizator = new AttributeValorizator(Context, rootValorizator);
                attributeValorizator.AttributeDatasGetter = parameterDataGetter;

                foreach (KeyValuePair<IExtendedAttributeDescriptor, IDataType> attributeDescriptorAndDataTypeEntry in attributeDescriptors)
                {
                    IExtendedAttributeDescriptor extendedAttributeDescriptor = attributeDescriptorAndDataTypeEntry.Key;

                    Valorizations.Attributes.Attribute existingAttribute = (Valorizations.Attributes.Attribute)parameter.GetAttribute(extendedAttributeDescriptor.Id);

                    Valorizations.Attributes.Attribute attribute;
                        // Non-static attributes are always valorized, either reusing the existing
                        // attribute or creating one.
                        if (!extendedAttributeDescriptor.IsStaticAttribute())
                        {
                            attribute = attributeValorizator.Valorize(existingAttribute, extendedAttributeDescriptor, attributeDescriptorAndDataTypeEntry.Value);
                        }
                        else
                        {
                            // For a static attribute, this parameter is made the descriptor's
                            // owner; if the owner already holds an attribute with this id, that
                            // instance is reused rather than valorized again.
                            parameterDescriptor.OwnerOfStaticAttributes = parameter;
                            if (parameterDescriptor.OwnerOfStaticAttributes.GetAttribute(extendedAttributeDescriptor.Id) == null)
                            {
                                attribute = attributeValorizator.Valorize(existingAttribute, extendedAttributeDescriptor, attributeDescriptorAndDataTypeEntry.Value);
                            }
                            else
                            {
                                attribute = (Valorizations.Attributes.Attribute)parameterDescriptor.OwnerOfStaticAttributes.GetAttribute(extendedAttributeDescriptor.Id);
                            }
                        }

                    // Reference comparison: an attribute is added only when a different instance
                    // came back, so an existing attribute that was refilled in place is not added
                    // a second time.
                    if (attribute != existingAttribute)
                    {
                        parameter.AddAttribute(attribute);
                    }
                }
            }
        }
    }
}
