/*
 * Reads a dependencies XML document with forward-only XmlReaders: the Definitions section becomes
 * named DependencyPattern objects, then the Applications section becomes runtime Dependency
 * objects grouped by group name. Applications children are either AppRef nodes, which instantiate
 * a pattern with constants and attributes fetched from DataProvider, or inline nodes whose
 * Condition and Action trees are built directly from Attribute, Constant and Operation elements.
 * Sub-parsers receive ReadSubtree readers so they cannot read past their own element. The
 * defaultProvider value read from Applications is kept on the instance for attributes that name no
 * provider.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using ArchitectureLayer.Architecture;
using ParametersManager.Operations;
using ParametersManager.Architecture;
using DependenciesEngine.Runtime;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;

namespace DependenciesEngine.Loading
{
    /// <summary>
    /// This class parses a Dependencies (.xml) file and returns the built generated list of BusinessRules.
    /// </summary>
    class Parser
    {
        #region Constants

        /// <summary>
        /// Relative to the data folder; it is resolved through the kernel and used to validate
        /// documents read by ParseFromFile and by ParseBuffer(string) when a kernel is present.
        /// </summary>
        private const string DEPENDENCIES_SCHEMA_PATH = @".\data\Schemas\CommonFmk\CommonDomain\DependenciesEngine\Dependencies.xsd";

        private const string XML_PATTERN_REF_ATTRIBUTE = "ref";
        private const string XML_CONSTANT_ELT = "Constant";
        private const string XML_ATTRIBUTE_ELT = "Attribute";
        
        private const string XML_GROUP_ATT = "group";

        private const string XML_CONSTANT_TYPE_ATT = "type";
        private const string XML_CONSTANT_VALUE_ATT = "value";

        private const string XML_PROVIDER_ATT = "provider";
        private const string XML_PATH_ATT = "path";

        private const string XML_ATTRIBUTE_NODE = "Attribute";
        private const string XMl_OPERATION_NODE = "Operation";

        #endregion

        #region Private Members

        /// <summary>
        /// Set by ParseApplication only when Applications carries defaultProvider, so a value from
        /// an earlier parse on the same instance stays in effect for a later document that has
        /// none.
        /// </summary>
        private String defaultProviderId;
        private readonly DataProvider provider;
        /// <summary>
        /// Null when the single-argument constructor is used; then ParseFromFile returns null
        /// without reading and ParseBuffer(string) reads without schema validation.
        /// </summary>
        private IKernel kernel;

        #endregion 



        /// <param name="provider">A data provider for all the dependencies</param>
        public Parser(DataProvider provider) { this.provider = provider; }
        public Parser(DataProvider provider, IKernel kernel)
        {
            this.kernel = kernel;
            this.provider = provider;
        }

        #region Dependencies specific methods


        /// <seealso cref="DataProvider"/>
        /// <exception cref="XmlException">Thrown if operations and/or attributes are not supported by the provider</exception>
        public IDictionary<string, List<Dependency>> ParseFromFile(string path, string groupId)
        {
            IDictionary<string, List<Dependency>> result=null;


            // first, parse the dependencies patterns
            XmlReader xmlInputReader=null;
            // The finally closes the reader even when parsing throws, so the file is released on a
            // malformed or unsupported document.
            try
            {
                // Without a kernel there is no FilesManager to open the file, and the method
                // returns null.
                if (kernel != null)
                {
                    XmlReaderSettings xmlSettings = kernel.FilesManager.BuildXmlReaderSettings(kernel.GetFullAbsoluteDataPath(null, DEPENDENCIES_SCHEMA_PATH), null);
                    xmlInputReader = kernel.FilesManager.BuildXmlReader(path, xmlSettings);
                    result = ParseBuffer(xmlInputReader, groupId);
                }
            }
            finally
            {
                if (xmlInputReader != null)
                    xmlInputReader.Close();
            }


            return result;
           
        }

        /// <seealso cref="DataProvider"/>
        /// <exception cref="XmlException">Thrown if operations and/or attributes are not supported by the provider</exception>
        public IDictionary<string, List<Dependency>> ParseBuffer(string dependenciesBuffer, string groupId)
        {

            // first, parse the dependencies patterns
            XmlReaderSettings xmlSettings = null; 
            if (kernel != null)
            {
                xmlSettings = kernel.FilesManager.BuildXmlReaderSettings(kernel.GetFullAbsoluteDataPath(null, DEPENDENCIES_SCHEMA_PATH), null);
            }

            StringReader strReader = new StringReader(dependenciesBuffer);
            // With null settings XmlReader.Create uses default settings, so the buffer is read
            // without schema validation.
            XmlReader xmlInputReader = XmlReader.Create(strReader, xmlSettings);

            return ParseBuffer(xmlInputReader, groupId);
        }

        /// <seealso cref="DataProvider"/>
        /// <exception cref="XmlException">Thrown if operations and/or attributes are not supported by the provider</exception>
        public IDictionary<string, List<Dependency>> ParseBuffer(XmlReader dependenciesBuffer, string groupId)
        {
            // The first node may be an XML declaration or another prolog node; when it is not the
            // Dependencies element, the reader is moved forward to it.
            dependenciesBuffer.Read();
            if (dependenciesBuffer.Name != "Dependencies")
            {
                dependenciesBuffer.ReadToFollowing("Dependencies");
            }

            // Parse patterns
            dependenciesBuffer.ReadToFollowing("Definitions");
            // The reader only moves forward, so Definitions must appear before Applications; each
            // section is handed over as a subtree so its parser stops at the section's end.
            IDictionary<string, DependencyPattern> patterns = ParseDefinitions(dependenciesBuffer.ReadSubtree());

            // Parse dependecies
            dependenciesBuffer.ReadToFollowing("Applications");
            return ParseApplication(dependenciesBuffer.ReadSubtree(), patterns, groupId);
        }

        private IDictionary<string, DependencyPattern> ParseDefinitions(XmlReader inputReader)
        {
            IDictionary<string, DependencyPattern> result = new Dictionary<string, DependencyPattern>();

            // Read the "Definitions" tag
            inputReader.Read();

            // Each Definition subtree is read in full, leaving the outer reader at its end before
            // the next search.
            while (inputReader.ReadToFollowing("Definition"))
            {
                DependencyPattern pattern = ParseDefinition(inputReader.ReadSubtree());

                // Dictionary.Add throws ArgumentException when two Definitions share a name.
                result.Add(pattern.Id, pattern);
            }

            return result;
        }

        private DependencyPattern ParseDefinition(XmlReader inputReader) 
        {
            // get pattern's name
            inputReader.Read();
            string patternId = inputReader.GetAttribute("name"); 

            // get arguments
            inputReader.ReadToFollowing("Arguments");


            List<string> argumentsName = new List<string>();
            // The dictionary resolves ArgRef ids to argument patterns, while argumentsName keeps
            // declaration order, which ParseDependencyRef relies on to match AppRef children by
            // position.
            IDictionary<string, AttributePattern> argumentsList = FillArgumentDico(inputReader.ReadSubtree(), argumentsName);

            // get condition
            inputReader.ReadToFollowing("Condition");
            ConditionPattern condition = ParseConditionPattern(argumentsList, inputReader.ReadSubtree());

            // get Actions
            inputReader.ReadToFollowing("Action");
            List<ActionPattern> actionsList = ParseActionsPatternList(argumentsList, inputReader.ReadSubtree());

            DependencyPattern resultPattern = new DependencyPattern(patternId, condition, actionsList);

            // arguments added in order, we assume in the code that arguments order is kept between definition and application.
            foreach (string argumentName in argumentsName) 
            {
                resultPattern.AddArgumentName(argumentName);
            }

            return resultPattern;
        }

        private List<ActionPattern> ParseActionsPatternList(IDictionary<string, AttributePattern> patterns, XmlReader inputReader) 
        {
            List<ActionPattern> actionsList = new List<ActionPattern>();

            // read the Action node
            inputReader.Read();

            // Only OperationDef start elements become actions; each is consumed as a subtree, so
            // OperationDef elements nested inside it are not picked up again as separate actions.
            while (inputReader.Read())
            {
                if (inputReader.IsStartElement() )
                {
                    if (inputReader.Name == "OperationDef") 
                    {
                        ActionPattern action = ParseActionPattern(patterns, inputReader.ReadSubtree());
                        actionsList.Add(action);
                    }
                }
            }

            return actionsList;
        }

        private static IDictionary<string, AttributePattern> FillArgumentDico(XmlReader inputReader, ICollection<string> argumentsName)
        {
            AttributePattern tmpAttribute;
            string name;
            IDictionary<string, AttributePattern> result = new Dictionary<string, AttributePattern>();

            // Read 'Arguments' node
            inputReader.Read();

            while (inputReader.Read())
            {
                if (inputReader.IsStartElement())
                {
                    if (inputReader.Name == "Arg")
                    {
                        name = inputReader.GetAttribute("id");
                        tmpAttribute = new AttributePattern(name);

                        // A repeated Arg id makes Dictionary.Add throw before the name is appended
                        // to the ordered list.
                        result.Add(name, tmpAttribute);
                        argumentsName.Add(name);
                    }
                }
            }

            return result;
        }

        private ConditionPattern ParseConditionPattern(IDictionary<string, AttributePattern> arguments, XmlReader inputReader) 
        {

            // read the Condition node
            inputReader.Read();

            // read the first operation node
            inputReader.Read();  
            // MoveToContent skips whitespace and comments so the first element of the condition is
            // the one examined.
            inputReader.MoveToContent();
            
            ConditionPattern resultCondition;
            
            string nodeName = inputReader.Name;
            IOperationDefinition operationPattern;

            if (nodeName == "OperationDef")
            {
                operationPattern = ParseOperationDefinition(arguments, inputReader.ReadSubtree());
            }
            else 
            {
                // In this case there is no operation, the condition returns the value of the 'id' argument.
                string id = inputReader.GetAttribute("id");
                // An id not declared under Arguments throws KeyNotFoundException.
                operationPattern = arguments[id];
            }

            resultCondition = new ConditionPattern(operationPattern);

            return resultCondition;
        }
        private OperationPattern ParseOperationDefinition(IDictionary<string, AttributePattern> arguments, XmlReader inputReader) 
        {           
            // read the OperationDef node
            inputReader.Read();    

            IOperationDefinition operationArgument;
            string name = inputReader.GetAttribute("name"); 
            string id;

            // The operation is not looked up here; the pattern keeps the provider and resolves the
            // operation only in BuildNew, once argument types are known.
            OperationPattern pattern = new OperationPattern(provider, name);

            // Parsing arguments :
            // Searching for subOperations definition, or just for ArgRefs
            while (inputReader.Read())
            {
                if (inputReader.IsStartElement())
                {
                    switch (inputReader.Name)
                    {
                        // Elements other than ArgRef and OperationDef are skipped; an ArgRef to an
                        // undeclared id makes the lookup below throw KeyNotFoundException.
                        case "ArgRef":
                            id = inputReader.GetAttribute("id");
                            operationArgument = arguments[id];
                            pattern.AddArgument(operationArgument);
                            break;
                            
                        // The nested OperationDef is read as a subtree, so its own ArgRef children
                        // become arguments of the nested pattern and not of this one.
                        case "OperationDef":
                            // Recursivity
                            operationArgument = ParseOperationDefinition(arguments, inputReader.ReadSubtree());
                            pattern.AddArgument(operationArgument);
                            break;
                    }
                }
            }


            return pattern;
        }

        private ActionPattern ParseActionPattern(IDictionary<string, AttributePattern> arguments, XmlReader inputReader) 
        {
            // read the OperationDef node 
            inputReader.Read();   

            ActionPattern resultPattern;
            
            // The action's operation resolves its ArgRefs against the same argument table as the
            // condition of this Definition.
            OperationPattern operation = ParseOperationDefinition(arguments, inputReader.ReadSubtree());
            resultPattern = new ActionPattern(operation);

            return resultPattern;
        }

#endregion

        /// <summary>
        /// Returns group name mapped to its dependencies; an Applications element without children
        /// yields an empty dictionary.
        /// </summary>
        private IDictionary<string, List<Dependency>> ParseApplication(XmlReader inputReader, IDictionary<string, DependencyPattern> patterns, string groupId)
        {
            Dependency tmpDep;

            // DependencyId, List of dependencies (priority order)
            IDictionary<string, List<Dependency>> result = new Dictionary<string, List<Dependency>>();

            // read the Applications tag
            inputReader.Read();

            string defaultProviderId = inputReader.GetAttribute("defaultProvider");
            if (defaultProviderId != null)
            {
                this.defaultProviderId = defaultProviderId;
            }

            while (inputReader.Read())
            {
                // Expecting "AppRef" or "Dependency" nodes !
                if (inputReader.IsStartElement())
                {
                    // Any start element that is not AppRef is parsed as an inline dependency,
                    // whatever its name.
                    if (inputReader.Name == "AppRef")
                    {
                        tmpDep = ParseDependencyRef(inputReader.ReadSubtree(), patterns, groupId);
                    }
                    else 
                    {
                        tmpDep = ParseDependency(inputReader.ReadSubtree(), groupId);
                    }

                    // Dependencies are grouped by the group their parser resolved, the groupId
                    // argument when non-empty and otherwise the element's group attribute; within
                    // a group, document order is kept.
                    AddDependency(tmpDep.groupName, tmpDep, result);
                }
            }


            return result;
        }

        /// <summary>
        /// Creates the group's list on first use; a null group name makes the dictionary lookup
        /// throw ArgumentNullException.
        /// </summary>
        private void AddDependency(string groupName, Dependency toAdd, IDictionary<string, List<Dependency>> dependenciesCollection) 
        {
            List<Dependency> dependencies;
            if (dependenciesCollection.ContainsKey(groupName))
            {
                dependencies = dependenciesCollection[groupName];
            }
            else
            {
                dependencies = new List<Dependency>();
                dependenciesCollection.Add(groupName, dependencies);
            }

            dependencies.Add(toAdd);
        }

        /// <summary>
        /// Inline dependencies build their condition and actions directly against DataProvider,
        /// without a pattern or arguments.
        /// </summary>
        private Dependency ParseDependency(XmlReader reader, string groupId)
        {
            // read the Dependency tag
            reader.Read();

            // A non-empty groupId argument overrides the group attribute of every application in
            // the document.
            if (String.IsNullOrEmpty(groupId))
            {
                groupId = reader.GetAttribute(XML_GROUP_ATT);
            }


            // Condition must come before Action inside the element, since the reader only moves
            // forward.
            reader.ReadToFollowing("Condition");
            Condition condition = ParseCondition(reader.ReadSubtree());

            reader.ReadToFollowing("Action");
            List<Runtime.Action> actionsList = ParseActionsList(reader.ReadSubtree());

            return new Dependency(groupId, condition, actionsList);
        }
        private List<Runtime.Action> ParseActionsList(XmlReader reader)
        {
            List<Runtime.Action> result = new List<Runtime.Action>();

            // Read the "Action" tag
            reader.Read();

            while (reader.Read())
            {
                if (reader.IsStartElement() )
                {
                    // Only Operation children become actions, and each Operation element yields
                    // one Runtime.Action holding a single operation node.
                    if (reader.Name == XMl_OPERATION_NODE)
                    {
                        Runtime.Action action = ParseAction(reader.ReadSubtree());
                        result.Add(action);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The definition node is a reference to a dependency built with the ParseApplication method.
        /// This method does not use super <see cref="DependencyPattern">pattern</see> like the indicator, but simple
        /// <see cref="ParametersManager.Valorizations.Attributes.IAttribute"/>.
        /// This method builds a dependency with the <see cref="DependencyPattern.BuildNew"/> built with the ParseApplication method. 
        /// It Just builds the Dependency with the new attributes sent like if there was a specific dependency.
        /// </summary>
        private Dependency ParseDependencyRef(XmlReader inputReader, IDictionary<string, DependencyPattern> patterns, string groupId)
        {
            inputReader.Read();

            // Get the AppRef attributes
            string patternRef = inputReader.GetAttribute(XML_PATTERN_REF_ATTRIBUTE);
            if (String.IsNullOrEmpty(groupId))
            {
                groupId = inputReader.GetAttribute(XML_GROUP_ATT);
            }


            // Get correspondin pattern
            DependencyPattern pattern = patterns[patternRef];
            IList<string> argumentsNames = pattern.Arguments;
            Dictionary<string, IAttribute> arguments = new Dictionary<string, IAttribute>();

            // Get the attributes
            IAttribute attr;
            // AppRef children are matched to the pattern's arguments by position: with Arguments
            // (a, b), a Constant followed by an Attribute binds a to the constant and b to the
            // attribute. An extra child makes argumentsNames[i] throw ArgumentOutOfRangeException,
            // and a missing one is caught by the count check in DependencyPattern.BuildNew.
            int i = 0;
            while (inputReader.Read())
            {
                if (inputReader.IsStartElement())
                {
                    switch (inputReader.Name)
                    {
                        case XML_CONSTANT_ELT:
                            {
                                string type = inputReader.GetAttribute(XML_CONSTANT_TYPE_ATT);
                                string val = inputReader.GetAttribute(XML_CONSTANT_VALUE_ATT);

                                attr = provider.GetConstant(type, val);
                                Debug.Assert(attr != null, "DependenciesEngine : cannot get constant '" + val + "', typed as " + type );
                            }
                            break;

                        case XML_ATTRIBUTE_ELT:
                            {
                                string providerId = inputReader.GetAttribute(XML_PROVIDER_ATT);
                                string path = inputReader.GetAttribute(XML_PATH_ATT);

                                if (providerId == null)
                                {
                                    // An Attribute without a provider attribute falls back to the
                                    // Applications defaultProvider, and GetDefaultProviderId
                                    // throws if none was ever given.
                                    providerId = GetDefaultProviderId();
                                }

                                attr = provider.GetAttribute(providerId, path);
                                Debug.Assert(attr != null, "DependenciesEngine : cannot get attribute '" + path + "', from " + providerId);
                            }
                            break;

                        default:
                            // Any child other than Constant or Attribute aborts parsing of the
                            // AppRef.
                            throw new Exception("Error while parsing 'AppRef' node.");
                    }

                    Debug.Assert(attr != null, "Cannot get argument from provider '");

                    arguments.Add(argumentsNames[i], attr);
                    i++;
                }
            }

            // The pattern builds fresh condition and action nodes from these attributes, so each
            // AppRef yields its own Dependency.
            return pattern.BuildNew(arguments, groupId);
        }

        private String GetDefaultProviderId() 
        {
            // Throwing here keeps a null id from reaching DataProvider.GetAttribute.
            if (defaultProviderId == null)
            {
                throw new Exception("The default attributes providerId is null.");
            }

            return defaultProviderId;
        }
        

        private Condition ParseCondition(XmlReader reader)
        {
            IOperationNode operation = null;

            reader.Read();

            // The first node named Attribute or Operation becomes the whole condition and the loop
            // stops; other nodes are passed over, and finding neither throws XmlException below.
            while (reader.Read())
            {
                if (reader.Name == XML_ATTRIBUTE_NODE)
                {
                    operation = ParseAttribute(reader.ReadSubtree());
                    break;
                }
                else if (reader.Name == XMl_OPERATION_NODE)
                {
                    operation = ParseOperation(reader.ReadSubtree());
                    break;
                }
            }

            if (operation == null)
            {
                throw new XmlException("Unable to parse the condition.");
            }

            return new Condition(operation);
        }
        private Runtime.Action ParseAction(XmlReader reader)
        {
            Runtime.Action result;
            IOperationNode operation;
            // Looks for an Operation element within the subtree and parses that whole element as
            // the action's single operation; if none is found the action is rejected.
            if (reader.ReadToDescendant(XMl_OPERATION_NODE))
            {
                operation = ParseOperation(reader.ReadSubtree());
            }
            else 
            {
                throw new XmlException("Unable to find operation associated to action.");
            }

            result = new Runtime.Action(new IOperationNode[] { operation });

            return result;
        }

        /// <summary>
        /// Builds the operation tree bottom-up: each Attribute, Constant or nested Operation child
        /// is parsed first, recursively for Operation, and its return type recorded in order; the
        /// operation is then resolved from the name and those types. For example an Operation named
        /// Add with two int-typed Attribute children asks DataProvider for Add(int, int).
        /// </summary>
        private IOperationNode ParseOperation(XmlReader reader)
        {
            // read opNode
            reader.Read();

            // Build an InternalOperation
            string operationName = reader.GetAttribute("name");

            List<IOperationNode> validArguments = new List<IOperationNode>();
            List<IDataType> argumentTypes = new List<IDataType>();
            IOperationNode argumentResult;

            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case XML_ATTRIBUTE_ELT:
                            argumentResult = ParseAttribute(reader.ReadSubtree());
                            break;

                        case XML_CONSTANT_ELT:
                            argumentResult = ParseConstant(reader.ReadSubtree());
                            break;

                        case XMl_OPERATION_NODE:
                            argumentResult = ParseOperation(reader.ReadSubtree());
                            break;

                        default :
                            // Any other child element stops parsing of the whole document with
                            // XmlException.
                            throw new XmlException("Unknown node :'" + reader.Name + "'" );
                    }

                    validArguments.Add(argumentResult);
                    argumentTypes.Add(argumentResult.GetReturnType());
                }
            }
            
            // DataProvider returns null when no registered signature accepts these types, which is
            // turned into an XmlException below.
            IOperation operation = provider.GetOperation(operationName, argumentTypes.ToArray());

            if (operation == null)
            {
                throw new XmlException("The requested operation is not supported :'" + operationName + "' for these arguments.");
            }

            return new OperationNode(operation, validArguments.ToArray());  
        }

        private IOperationNode ParseAttribute(XmlReader reader) 
        {
            // Read ATTRIBUTENAME tag
            reader.Read();

            string providerId = reader.GetAttribute(XML_PROVIDER_ATT);

            // No provider attribute means the Applications defaultProvider is used.
            if (providerId == null)
            {
               providerId = GetDefaultProviderId();
            }

            string attributePath = reader.GetAttribute(XML_PATH_ATT);

            IAttribute attribute = provider.GetAttribute(providerId, attributePath);
            // The attribute is wrapped so it can stand as a leaf of an operation tree, both as a
            // whole condition and as an operation argument.
            return new AttributeOperation(attribute);
        }
        private IOperationNode ParseConstant(XmlReader reader)
        {
            // Read the constant tag
            reader.Read();

            # region Valid scenario
            // Getting the constant from the provider
            string type = reader.GetAttribute(XML_CONSTANT_TYPE_ATT);
            string val = reader.GetAttribute(XML_CONSTANT_VALUE_ATT);

            // Type and value strings go to the first port registered for that type; an
            // unregistered type throws XmlException from GetConstant.
            IAttribute attribute = provider.GetConstant(type, val);
            return new AttributeOperation(attribute);
            #endregion
        }
    }
}
