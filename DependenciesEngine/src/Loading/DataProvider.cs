/*
 * Keeps three lookup tables over registered parameter-manager ports and answers the parser's
 * requests for attributes, constants and operations from them. RegisterAttributeProvider files a
 * port by its PMId, under each type in its SupportedTypes and under each operation signature it
 * supports, then subscribes to its type events so the constant table follows later changes.
 * UnregisterAttributeProvider takes the port out of all three tables and drops its event handlers.
 * For a constant type or a matching signature, lookups use the port registered first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ParametersManager.Operations;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;


namespace DependenciesEngine.Loading
{

    /// <summary>
    /// This class provides all the Constant Attributes, Variables, Operations needed by the parser to build Dependency Objects.<br></br>
    /// One provider can manage more than one Attributes Provider which has to be registered here. 
    /// </summary>
    class DataProvider
    {
       


        #region Private Members

        // Attributes
        // provider id -> provider
        readonly Dictionary<string, IParametersManagerPort> attributeProviders;

        // Operations
        // operation name -> (operation signature -> List<providers>)
        readonly Dictionary<string, Dictionary<OperationSignature, List<IParametersManagerPort>>> operationProviders;
        
        // Constants
        // type -> provider
        readonly Dictionary<string, List<IParametersManagerPort>> constantProviders;
        #endregion


        /// <summary>
        /// Creates empty tables; nothing can be looked up until RegisterAttributeProvider has been
        /// called for at least one port.
        /// </summary>
        public DataProvider() 
        {
            constantProviders = new Dictionary<String, List<IParametersManagerPort>>();
            attributeProviders = new Dictionary<string, IParametersManagerPort>();
            operationProviders = new Dictionary<string, Dictionary<OperationSignature, List<IParametersManagerPort>>>();
        }


        /// <summary>
        /// Providers can be registered only once  for now.
        /// </summary>
        public void RegisterAttributeProvider(IParametersManagerPort attributeProvider)
        {
            // Register for attributes
            attributeProviders.Add(attributeProvider.PMId, attributeProvider);
            // Dictionary.Add above throws ArgumentException on a PMId already present, so a port
            // registered twice fails before it is added a second time to the constant and
            // operation tables.
            RegisterConstantProvider(attributeProvider);
            RegisterOperationProvider(attributeProvider);

            // Listen to updates
            attributeProvider.TypesAdded += this.OnTypeAdded;
            // The handlers keep constantProviders in step with types the port adds or removes
            // after registration; only the constant table is updated this way, the operation table
            // is not.
            attributeProvider.TypesRemoved += this.OnTypeRemoved;
        }


        private void RegisterConstantProvider(IParametersManagerPort constantProvider)
        {
            // A port that reports no types is skipped; otherwise it is appended under each type,
            // so for a type served by ports A then B the list is [A, B] and GetConstant uses A.
            IList<string> types = constantProvider.SupportedTypes;
            if (types == null)
                return;

            foreach (string type in types)
            {
                if (constantProviders.ContainsKey(type))
                {
                    constantProviders[type].Add(constantProvider);
                }
                else
                {
                    List<IParametersManagerPort> providersList = new List<IParametersManagerPort>();
                    providersList.Add(constantProvider);
                    constantProviders.Add (type, providersList);
                }
            }
        }
        /// <summary>
        /// Removes the port from every type list it appears in, then drops the types left with no
        /// port. Emptied keys are collected and removed after the loop because modifying a
        /// dictionary during its foreach throws InvalidOperationException.
        /// </summary>
        private void UnregisterConstantProvider(IParametersManagerPort constantProvider)
        {
            bool containsProvider = false;
            List<string> toRemove = new List<string>();

            foreach (KeyValuePair<string, List<IParametersManagerPort>> pair in constantProviders) 
            {
                containsProvider = false;
                foreach (IParametersManagerPort provider in pair.Value) 
                {
                    if (provider == constantProvider)
                    {
                        containsProvider = true;
                        break;
                    }
                }

                if (containsProvider)
                {
                    // List.Remove deletes only the first occurrence, so one entry per type is
                    // removed per call.
                    pair.Value.Remove(constantProvider);

                    if (pair.Value.Count == 0) 
                    {
                        toRemove.Add(pair.Key);
                    }
                }
            }

            foreach (string key in toRemove) 
            {
                constantProviders.Remove(key);
            }
        }


        /// <summary>
        /// For each signature the port supports, finds the bucket for the operation name, then
        /// looks for an already stored signature whose SupportsSignature accepts the new one; the
        /// port joins that signature's list, and only when none matches is the new signature stored
        /// as a key of its own. The local operationProviders list shadows the field of the same
        /// name, hence the this. prefix on the field.
        /// </summary>
        private void RegisterOperationProvider (IParametersManagerPort operationProvider)
        {
            IList<OperationSignature> operationSignatures = operationProvider.SupportedOperations;
            if (operationSignatures == null)
                return;

            string name;
            Dictionary<OperationSignature,List<IParametersManagerPort>> oneOperationprovider;
            List<IParametersManagerPort> operationProviders = null;

            foreach (OperationSignature signature in operationSignatures)
            {
                name = signature.Name;

                if (this.operationProviders.ContainsKey(name))
                {
                    oneOperationprovider = this.operationProviders[name];
                }
                else
                {
                    oneOperationprovider = new Dictionary<OperationSignature, List<IParametersManagerPort>>();
                    this.operationProviders.Add(name, oneOperationprovider);
                }

                // Reset for each signature so a list matched for the previous signature is not
                // reused.
                operationProviders = null;
                foreach (OperationSignature existingSignature in oneOperationprovider.Keys)
                {
                    if (existingSignature.SupportsSignature(signature))
                    {
                        operationProviders = oneOperationprovider[existingSignature];
                        break;
                    }
                }

                if (operationProviders == null)
                {
                    operationProviders = new List<IParametersManagerPort>();
                    oneOperationprovider.Add(signature, operationProviders);
                }

                operationProviders.Add(operationProvider);
            }
        }
        /// <summary>
        /// Removes the port from every signature list, drops signatures whose list becomes empty,
        /// then drops operation names with no signatures left. Both removals wait until their loops
        /// end, since a dictionary cannot be modified while it is being enumerated.
        /// </summary>
        private void UnregisterOperationProvider(IParametersManagerPort operationProvider)
        {
            List<string> oneOperationToRemove = new List<string>();
            List<OperationSignature> toRemove = new List<OperationSignature>();
            List<IParametersManagerPort> providers = null;
            foreach (KeyValuePair<string, Dictionary<OperationSignature, List<IParametersManagerPort>>> oneOperationProvider in operationProviders)
            {
                // toRemove is reused for each operation name, so it is cleared before scanning
                // that name's signatures.
                toRemove.Clear();
                foreach (KeyValuePair<OperationSignature, List<IParametersManagerPort>> opSignatureprovider in oneOperationProvider.Value)
                {
                    providers = opSignatureprovider.Value;
                    if (providers.Contains(operationProvider))
                    {
                        providers.Remove(operationProvider);
                        if (providers.Count == 0)
                        {
                            toRemove.Add(opSignatureprovider.Key);
                        }
                    }
                }

                foreach (OperationSignature signature in toRemove)
                {
                    oneOperationProvider.Value.Remove(signature);
                }

                if (oneOperationProvider.Value.Count == 0)
                {
                    oneOperationToRemove.Add(oneOperationProvider.Key);
                }
            }


            foreach (string operationName in oneOperationToRemove)
            {
                operationProviders.Remove(operationName);
            }
        }

        public void UnregisterAttributeProvider(IParametersManagerPort attributesProvider)
        {
            // A port that was never registered does not make this throw; it is simply searched for
            // in every table and nothing is removed.
            string providerId = attributesProvider.PMId;

            if (attributeProviders.ContainsKey(providerId))
            {
                attributeProviders.Remove(providerId);
            }

            UnregisterConstantProvider(attributesProvider);
            UnregisterOperationProvider(attributesProvider);

            // Unregister from updates
            attributesProvider.TypesAdded -= this.OnTypeAdded;
            attributesProvider.TypesRemoved -= this.OnTypeRemoved;
        }


        /// <summary>
        /// Appends the sender under each new type, creating the list when the type is unknown; the
        /// sender is appended without checking whether it is already listed.
        /// </summary>
        private void OnTypeAdded (IParametersManagerPort sender, IList<string> types)
        {
            Debug.Assert(attributeProviders.ContainsKey(sender.PMId));

            List<IParametersManagerPort> providers = null;
            foreach (string type in types) 
            {
                if (constantProviders.ContainsKey(type))
                {
                    providers = constantProviders[type];
                }
                else
                {
                    providers = new List<IParametersManagerPort>();
                    constantProviders.Add(type, providers);
                }

                providers.Add(sender);
            }
        }
        /// <summary>
        /// Expects each type to be known and served by the sender, as the asserts check in debug
        /// builds. When the list holds a single port the whole type entry is dropped; otherwise
        /// only the sender is removed, so with [A, B] and sender A the list becomes [B].
        /// </summary>
        private void OnTypeRemoved(IParametersManagerPort sender, IList<string> types)
        {
            Debug.Assert(attributeProviders.ContainsKey(sender.PMId));

            IList<IParametersManagerPort> providers;
            foreach (string type in types)
            {
                Debug.Assert(constantProviders.ContainsKey(type));
                providers = constantProviders[type];
                Debug.Assert(providers.Contains(sender));

                if (providers.Count == 1)
                {
                    constantProviders.Remove(type);
                }
                else
                {
                    providers.Remove(sender);
                }
            }
        }


        /// <summary>
        /// Asks an operation factory for an operation
        /// </summary>
        public IOperation GetOperation(string operationName, params IDataType[] argumentTypes)
        {
            IOperation resultOperation = null;

            IParametersManagerPort operationFactory = null;

            // The requested signature is built from the argument types and tested against each
            // stored signature of that name; the first stored signature whose SupportsSignature
            // accepts it wins, and the first port in its list, the earliest registered for it, is
            // asked for the operation.
            OperationSignature opSign = new OperationSignature(operationName, argumentTypes);
            if (this.operationProviders.ContainsKey(operationName))
            {
                Dictionary<OperationSignature, List<IParametersManagerPort>> oneOperationProvider = this.operationProviders[operationName];

                foreach (KeyValuePair<OperationSignature,List<IParametersManagerPort>> supportedOp in oneOperationProvider)
                {
                    if (supportedOp.Key.SupportsSignature(opSign))
                    {
                        operationFactory = supportedOp.Value[0];
                        break;
                    }
                }
            }

            // When no name or signature matches, resultOperation stays null; the assert only acts
            // in debug builds, so in release callers receive null and check it themselves, as
            // OperationPattern and Parser do.
            if (operationFactory != null)
            {
                resultOperation = operationFactory.GetOperation(opSign);
            }
             

            Debug.Assert(resultOperation != null);

            return resultOperation;
        }

        /// <summary>
        /// Gets an attribute from its provider ID and its relative path like "Current.Class.Attributes"
        /// </summary>
        /// <param name="providerId">@see AttributesProvider</param>
        public IAttribute GetAttribute(string providerId, string attributePath)
        {
            // An unknown provider id is reported as XmlException, since the id comes from a
            // provider or defaultProvider attribute in the dependencies document.
            if (!attributeProviders.ContainsKey(providerId))
            {
                throw new System.Xml.XmlException("Unknown attribute provider : '" + providerId + "'");
            }

            IAttribute result = attributeProviders[providerId].GetAttribute(attributePath);
            Debug.Assert(result != null, "DependenciesEngine.GetAttribute " + attributePath);

            return result; 
        }

        public IAttribute GetConstant(string typeId, string value)
        {
            if (!constantProviders.ContainsKey(typeId))
            {
                throw new System.Xml.XmlException("Unknown constant provider for this type : '" + typeId + "'");
            }


            // The first port registered for the type builds the constant from its string value;
            // the type is passed along so a port serving several types knows which one to parse.
            IAttribute constant = constantProviders[typeId][0].BuildConstantAttribute(value, typeId);

            Debug.Assert(constant != null);

            return constant;
        }

    }
}
