/*
 * Keeps one registry that maps operation signatures to the factories that can build them, and
 * finds operations by matching a requested signature against it. Initialize must run first. It
 * registers the signatures of the six built-in factories, then scans a folder for DLLs and adds
 * the factories found there. A plug-in signature is kept only when no registered signature accepts
 * it and no signature kept earlier in the same scan accepts it. Built-ins therefore take
 * precedence over plug-ins, and among plug-ins the first one found wins. GetOperation then hands a
 * request to the factory behind the first registered signature that accepts it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Operations.BinaryLogic;
using ParametersManager.Operations.Comparison;
using ParametersManager.Operations.Conversions;
using ParametersManager.Operations.List;
using ParametersManager.Operations.Operations;
using ParametersManager.Operations.UnaryLogic;

namespace ParametersManager.Operations
{
    public sealed class OperationFactoriesManager {
        /// <summary>
        /// Built-ins are registered before the folder scan so that the scan's duplicate check
        /// already sees them.
        /// </summary>
        public void Initialize(string folder)
        {
            // Instantiate all the built-in factories
            BinaryLogicOperationFactory binaryLogicOperationFactory = new BinaryLogicOperationFactory();
            UnaryLogicOperationFactory unaryLogicOperationFactory = new UnaryLogicOperationFactory();
            OperationOperationFactory operationOperationFactory = new OperationOperationFactory();
            ComparisonOperationfactory comparisonOperationfactory = new ComparisonOperationfactory();
            ListOperationsFactory listOperationsFactory = new ListOperationsFactory();
            ConversionOperationsFactory conversionOperationsFactory = new ConversionOperationsFactory();
            AddOperationFactory(binaryLogicOperationFactory);
            AddOperationFactory(unaryLogicOperationFactory);
            AddOperationFactory(operationOperationFactory);
            AddOperationFactory(comparisonOperationfactory);
            AddOperationFactory(listOperationsFactory);
            AddOperationFactory(conversionOperationsFactory);

            // A missing folder yields an empty dictionary, so only the built-in operations are
            // available.
            Dictionary<OperationSignatureBase, OperationFactory> factoriesFromFolder = GetFactoriesFromFolder(folder);
            foreach (KeyValuePair<OperationSignatureBase, OperationFactory> pair in factoriesFromFolder)
            {
                operationFactories.Add(pair.Key, pair.Value);
            }
        }
        
        /// <summary>
        /// Reads the registry without changing it. It returns the plug-in signatures that pass both
        /// duplicate checks, each mapped to the factory that declared it.
        /// </summary>
        public Dictionary<OperationSignatureBase, OperationFactory> GetFactoriesFromFolder(String folder)
        {
            Dictionary<OperationSignatureBase, OperationFactory> signaturesToFactory = new Dictionary<OperationSignatureBase, OperationFactory>();
            if (Directory.Exists(folder))
            {
                DirectoryInfo directory = new DirectoryInfo(folder);
                // Only the top level of the folder is searched.
                FileInfo[] files = directory.GetFiles("*.dll");

                foreach (FileInfo file in files)
                {
                    IList<OperationFactory> factories = _GetOperationFactories(file.FullName);

                    foreach (OperationFactory factory in factories)
                    {
                        IList<OperationSignatureBase> signatures = factory.GetOperationSignatures();
                        foreach (OperationSignatureBase signature in signatures)
                        {
                            // A signature is dropped when an already registered signature accepts
                            // it. The check runs in that direction only, so a plug-in signature
                            // broader than a built-in, which the built-in does not accept, is
                            // still kept.
                            bool supportedFactory = false;
                            // Check if actual signature is supported by other factories
                            foreach (OperationSignatureBase supportedSignature in operationFactories.Keys)
                            {
                                if (supportedSignature.SupportsSignature(signature))
                                {
                                    supportedFactory = true;
                                    break;
                                }
                            }
                            // Check if actual signature is supported by other factories
                            // in this same function
                            if (!supportedFactory)
                            {
                                // Comparing against signatures kept earlier in this scan means
                                // that, among plug-ins, the file and factory enumerated first keep
                                // an overlapping signature.
                                foreach (OperationSignatureBase supportedSignature in signaturesToFactory.Keys) {
                                    if (supportedSignature.SupportsSignature(signature)) {
                                        supportedFactory = true;
                                        break;  
                                    }
                                }
                            }
                            if (!supportedFactory) {
                                // There is not, so add it
                                signaturesToFactory.Add(signature, factory);
                            }
                        }
                    }
                }
            }
            return signaturesToFactory;
        }

        /// <summary>
        /// Each signature of the factory becomes its own key, so one factory can sit behind many
        /// keys.
        /// </summary>
        private void AddOperationFactory(OperationFactory operationFactory) {
            foreach (OperationSignatureBase signature in operationFactory.GetOperationSignatures()) {
                operationFactories.Add(signature, operationFactory);
            }
        }

		/// <summary>
		/// Returns null when no registered signature accepts the request. The search stops at the
		/// first accepting key in the dictionary's enumeration order. When two keys overlap, that
		/// order decides which factory builds the operation.
		/// </summary>
		public IOperation GetOperation(OperationSignature signature) {
            Operation operation = null;
            // Quick implementation
            foreach (KeyValuePair<OperationSignatureBase, OperationFactory> operationFactory in operationFactories)
            {
                bool supportsSignature = operationFactory.Key.SupportsSignature(signature);
                if (supportsSignature)
                {
                    operation = operationFactory.Value.GetNewOperation(signature);
                    break;                    
                }
            }
            
            return operation;
        }

        /// <summary>
        /// Exposes every registered key. OperationSignatureBase derives from OperationSignature, so
        /// the keys fit the returned list directly.
        /// </summary>
        public IList<OperationSignature> GetSupportedOperations() {
            List<OperationSignature> supported = new List<OperationSignature>();
            foreach (OperationSignatureBase fullSignature in operationFactories.Keys) {
                supported.Add(fullSignature);
            }
            return supported;
		}

        /// <summary>
        /// Reuses an assembly already loaded from the same full path instead of loading it again;
        /// otherwise loads it with Assembly.LoadFrom. Every non-abstract type assignable to
        /// OperationFactory is then instantiated.
        /// </summary>
        public static IList<OperationFactory> _GetOperationFactories(string assemblyPath) {
            List<OperationFactory> factories = new List<OperationFactory>();
            Assembly assembly = null;
            Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly loadedAssembly in loadedAssemblies) {
                // Reading Location can throw for some loaded assemblies, such as dynamic ones, and
                // those are skipped.
                try {
                    bool assemblyFound = loadedAssembly.Location.Equals(assemblyPath);
                    if (assemblyFound) {
                        assembly = loadedAssembly;
                        break;
                    }
                } catch {
                    // never mind.
                }
            }
            if (assembly == null) {
                assembly = Assembly.LoadFrom(assemblyPath);
            }
            Type[] availableTypes;
            // A failure to list the assembly's types, for example because a dependency cannot be
            // loaded, is reported as a FactoryException that names the assembly and the path.
            try {
                availableTypes = assembly.GetTypes();
            } catch (Exception ex) {
                throw new FactoryException(assembly.ToString(), assemblyPath, ex);
            }
            foreach (Type tmpType in availableTypes) {
                if (typeof (OperationFactory).IsAssignableFrom(tmpType) && (!tmpType.IsAbstract)) {
                    // CreateInstance uses the type's public parameterless constructor.
                    Object tmpObject = assembly.CreateInstance(tmpType.FullName);
                    factories.Add(tmpObject as OperationFactory);
                }
            }
            return factories;
        }

        /// <summary>
        /// Maps each signature to the factory that owns it. Initialize fills it, and the lookup
        /// methods read it.
        /// </summary>
        private readonly Dictionary<OperationSignatureBase, OperationFactory> operationFactories = new Dictionary<OperationSignatureBase, OperationFactory>();
	}
}
