using System;
using System.Xml;

using ParametersManager.Architecture;
using ParametersManager.Descriptors.Model;

namespace ParametersManager.Valorizations.Serializers
{
  /// <summary>
  /// General Xml serializer : stateless serializer connected to a Xml mapper (for detailled mapping) 
  /// </summary>
  /// <remarks>
  /// Stateless serializer : may be shared by several modules
  /// <br>File creation date : 2007/01/17</br>
  /// </remarks>
  internal class Serializer
  {
    #region Interfaces

    /// <summary>
    /// Shared information among all the sub serializers
    /// </summary>
    public interface ISerializationContext
    {
      #region Properties

      /// <summary>
      /// The parameters manager
      /// </summary>
      IParametersManagerPort ParameterManagerPort
      {
        get;
      }

      /// <summary>
      /// The model descriptor
      /// </summary>
      /// <remarks>Might be null</remarks>
      ModelDescriptor ModelDescriptor
      {
        get;
      }

      /// <summary>
      /// The XML Document to help in the creation of XML nodes
      /// </summary>
      XmlDocument XmlDocument
      {
        get;
      }

      #endregion
    }

    #endregion

    #region Classes

    /// <summary>
    /// Default serialization context
    /// </summary>
    public class SerializationContext : ISerializationContext
    {
      #region Attriibutes (private)

      private ModelDescriptor modelDescriptor = null;
      private IParametersManagerPort parametersManagerPort = null;
      private XmlDocument xmlDocument = null;

      #endregion

      #region Constructors

      /// <summary>
      /// Build a serialization context
      /// </summary>
      /// <param name="myXmlDocument">The document of the xml file</param>
      /// <param name="myParameterManagerPort">The Parameter Manager used for the load</param>
      public SerializationContext(XmlDocument myXmlDocument, IParametersManagerPort myParameterManagerPort)
      {
        xmlDocument = myXmlDocument;
        parametersManagerPort = myParameterManagerPort;
      }

      /// <summary>
      /// Build a serialization context
      /// </summary>
      /// <param name="myXmlDocument">The document of the xml file</param>
      /// <param name="myParameterManagerPort">The Parameter Manager used for the load</param>
      /// <param name="myModelDescriptor">The model descriptor to help in load mostly</param>
      public SerializationContext(XmlDocument myXmlDocument, IParametersManagerPort myParameterManagerPort, ModelDescriptor myModelDescriptor)
      {
        xmlDocument = myXmlDocument;
        parametersManagerPort = myParameterManagerPort;
        modelDescriptor = myModelDescriptor;
      }

      #endregion

      #region Properties

      /// <summary>
      /// The parameters manager
      /// </summary>
      public IParametersManagerPort ParameterManagerPort
      {
        get
        {
          return parametersManagerPort;
        }
        set
        {
          parametersManagerPort = value;
        }
      }

      /// <summary>
      /// The model descriptor
      /// </summary>
      public ModelDescriptor ModelDescriptor
      {
        get
        {
          return modelDescriptor;
        }
        set
        {
          modelDescriptor = value;
        }
      }

      /// <summary>
      /// The XML Document to help in the creation of XML nodes
      /// </summary>
      public XmlDocument XmlDocument
      {
        get
        {
          return xmlDocument;
        }
        set
        {
          xmlDocument = value;
        }
      }

      #endregion
    }

    #endregion

    #region Attributes

    /// <summary>
    /// protect multi-thread access
    /// </summary>
    protected object lockObject = new object();

    /// <summary>
    /// Per-instance list of child serializers, kept in registration order.
    /// FindMatchingRegisteredSerializer returns the first match in that order.
    /// </summary>
    private readonly System.Collections.Generic.IList<Serializer> registeredSerializers = new System.Collections.Generic.List<Serializer>();
    private readonly ISerializationContext serializationContext = null;
    /// <summary>
    /// Set once in the constructor. Parent loaders compare it with the serializer constants in
    /// their switch statements.
    /// </summary>
    protected readonly string serializerName = string.Empty;
    
    protected string itemXmlAttributeName = string.Empty;
    protected string serializerXmlNodeName = string.Empty;

    #endregion

    #region Constructors

    /// <summary>
    /// Serializer constructor
    /// </summary>
    /// <param name="myName">name of my serializer</param>
    /// <param name="mySerializationContext">The serialization context of this object : shared by many instances in the serialization</param>
    protected Serializer(string myName, ISerializationContext mySerializationContext)
    {
      // Each serializer has its own lock. A parent and its child serializers do not share one, so
      // a nested Save or Load takes one lock after another.
      lock (lockObject)
      {
        serializerName = myName;
        serializationContext = mySerializationContext;
      }
    }

    #endregion

    #region Properties (protected)

    /// <summary>
    /// The serialization context of this object : shared by many instances in the serialization
    /// </summary>
    protected ISerializationContext Context
    {
      get
      {
        return serializationContext;
      }
    }

    /// <summary>
    /// The name of the Xml node to save the object serialized within this serializer
    /// </summary>
    /// <remarks>
    /// Mostly used when saving item
    /// </remarks>
    protected string SerializerXmlNodeName
    {
      get
      {
        return serializerXmlNodeName;
      }
      set
      {
        serializerXmlNodeName = value;
      }
    }

    /// <summary>
    /// The attribute Xml name used to store the id of an identifiable item
    /// </summary>
    protected string ItemXmlAttributeName
    {
      get
      {
        return itemXmlAttributeName;
      }
      set
      {
        itemXmlAttributeName = value;
      }
    }

    #endregion

    #region Properties (public)

    /// <summary>
    /// The name of the serializer
    /// </summary>
    public virtual string Name
    {
      get
      {
        lock (lockObject)
        {
          return serializerName;
        }
      }
    }

    #endregion

    #region Methods (protected)

    /// <summary>
    /// Register a serialization helper in this serializer
    /// </summary>
    /// <param name="serializer">The serializer to register may not be null</param>
    /// <remarks>
    /// Helpers are used in the <c>Load</c> process, when nodes are read. 
    /// The loader checks if the current xml node can be loaded by one of registered serializers.
    /// </remarks>
    protected void RegisterSerializator(Serializer serializer)
    {
      if (serializer != null)
      {
        // Contains uses Equals, which by default compares references, so the same instance is
        // never registered twice.
        bool objectExist = registeredSerializers.Contains(serializer);
        if (!objectExist)
        {
          registeredSerializers.Add(serializer);
        }
      }
    }

    /// <summary>
    /// Searches among the registered loaders if the save zone can be loaded by one of them, return this one.
    /// </summary>
    /// <param name="xmlNode">Zone to load</param>
    /// <returns>One of the erxisting loaders, <code>null</code> if not loader can deal with the zone</returns>
    protected Serializer FindMatchingRegisteredSerializer(XmlNode xmlNode)
    {
      Serializer matchedSerializer = null;
      if (xmlNode != null)
      {
        int countSerializers = registeredSerializers.Count;
        for (int i = 0; i < countSerializers; i++)
        {
          Serializer currentSerialiser = registeredSerializers[i];
          // Each candidate runs its own CanLoad under its own lock.
          bool canLoad = currentSerialiser.CanLoad(xmlNode);
          if (canLoad)
          {
            matchedSerializer = currentSerialiser;
            // The first match wins. If two registered serializers used the same node name, the one
            // registered later would never be chosen.
            break;
          }
        }
      }
      return matchedSerializer;
    }

    #endregion

    #region Methods (public)

    /// <summary>
    /// Check if a Xml node can be loaded by this data loader
    /// </summary>
    /// <param name="xmlNode">A Xml node which may be laoded</param>
    /// <returns><value>true</value> if the loader can load this node</returns>
    /// <remarks>
    /// This methods basically only checks if the node as the name of managed node (managed node : potentially the xml node has beeen created by this serializer 
    /// when calling the Save()/Load mehtod)
    /// </remarks>
    public virtual bool CanLoad(XmlNode xmlNode)
    {
      lock (lockObject)
      {
        bool result = false;
        if (xmlNode != null)
        {
          // A serializer with no node name set never claims a node.
          bool nullOrEmpty = string.IsNullOrEmpty(serializerXmlNodeName);
          if (!nullOrEmpty)
          {
            if (xmlNode.NodeType == XmlNodeType.Element)
            {
              // String.Equals is an ordinal, case-sensitive comparison, so the saved node name
              // must match exactly.
              bool nodeNameIsGood = xmlNode.Name.Equals(serializerXmlNodeName);
              if (nodeNameIsGood)
              {
                result = true;
              }
            }
          }
        }
        return result;
      }
    }

    /// <summary>
    /// Read an attribute Xml node from a node
    /// </summary>
    /// <param name="attributeName">Name of the Xml attribute to read</param>
    /// <param name="xmlNode">The Xml node</param>
    /// <returns>The attribute : may be <code>null</code></returns>
    protected static string _ReadAttributeValue(string attributeName, XmlNode xmlNode)
    {
      string result = null;
      if ((attributeName != null) && (xmlNode != null))
      {
        // An empty name gives null rather than a lookup.
        bool nullOrEmpty = String.IsNullOrEmpty(attributeName);
        if (!nullOrEmpty)
        {
          XmlAttributeCollection attributes = xmlNode.Attributes;
          XmlAttribute idAttribute = attributes[attributeName];
          // A missing XML attribute gives null rather than an exception.
          if (idAttribute != null)
          {
            result = idAttribute.Value;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Retrieve the Id of an item from a Xml node
    /// </summary>
    /// <param name="xmlNode">A Xml node which may be laoded</param>
    /// <returns>The it of the item : might be <code>null</code></returns>
    public virtual string ReadItemId(XmlNode xmlNode)
    {
      lock (lockObject) 
      {
        // Returns null when ItemXmlAttributeName was never set or the node lacks that attribute.
        // Callers then look up their item by a null id.
        return _ReadAttributeValue(itemXmlAttributeName, xmlNode);
      }
    }

    #endregion

    #region Methods (protected)

		/// <summary>
		/// Creates an XML element suitable for this serializer
		/// </summary>
		/// <returns>A newly created XML element</returns>
		protected XmlElement CreateXmlSerializerElement()
		{
			return CreateXmlElement(SerializerXmlNodeName);
		}

    /// <summary>
    /// Creates a new XML element, on the fly : it is not (yet) attach to the XML document
    /// </summary>
    /// <param name="name">The name of the node to be created</param>
    /// <returns>The newly created node on the fly element of the current document</returns>
    protected XmlElement CreateXmlElement(string name)
    {
      XmlElement el = null;

      // try to create an element directly from the serialization context...
      el = Context.XmlDocument.CreateElement(name);

      return el;
    }

		/// <summary>
		/// Creates an XML attribute, on the fly : it is not (yet) attach to the XML document
		/// </summary>
		/// <param name="name">The name of the attribute to be created</param>
		/// <returns>The newly created node on the fly attribute</returns>
		protected XmlAttribute CreateXmlAttribute(string name)
		{
			// Like CreateXmlElement, the attribute belongs to the context document and is only
			// attached once it is set on an element.
			return Context.XmlDocument.CreateAttribute(name);
		}

    #endregion
  }
}
