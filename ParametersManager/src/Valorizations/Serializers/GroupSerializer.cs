using System.Xml;

using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;

namespace ParametersManager.Valorizations.Serializers
{
  /// <summary>
  /// Serializer specialized for the management of groups
  /// </summary>
  /// <remarks>
  /// Stateless serializer : may be shared by several modules
  /// <br>File creation date : 2007/01/17</br>
  /// </remarks>
  internal sealed class GroupSerializer : Serializer
  {
    #region Constants

    /// <summary>
    /// Matched against the Name of the serializer chosen for a node when a parent loader
    /// dispatches, so it must stay equal to the case label used there.
    /// </summary>
    public const string _SERIALIZATOR_NAME = "Group";

    #endregion

    #region Constants (private)

    private const string _XML_GROUP_ID_ATTRIBUTE_NAME = "setId";
    private const string _XML_GROUP_NODE_NAME = "Group";

    #endregion

    #region Attributes (private)

    private readonly AttributeSerializer attributeSerializer = null;

    #endregion

    #region Constructors

    /// <summary>
    /// Create an instance for group serialization
    /// </summary>
    /// <param name="mySerializationContext">The serialization context of this object : shared by many instances in the serialization</param>
    /// <exception cref="Exception">When myXmlDocument or myParameterManagerPort is <code>null</code></exception>
    public GroupSerializer(ISerializationContext mySerializationContext) : base(_SERIALIZATOR_NAME, mySerializationContext)
    {
      // Attributes are registered here, so they are the only child nodes dispatched through a
      // registered serializer; ParamRef and SubGroupRef nodes are handled by name in Load.
      lock (lockObject)
      {
        SerializerXmlNodeName = _XML_GROUP_NODE_NAME;
        ItemXmlAttributeName = _XML_GROUP_ID_ATTRIBUTE_NAME;
        attributeSerializer = new AttributeSerializer(mySerializationContext);
        RegisterSerializator(attributeSerializer);
      }
    }

    #endregion

    #region Methods : saving datas

    /// <summary>
    /// Save a group to an Xml element
    /// </summary>
    /// <param name="group">The group to save</param>
    /// <returns>The Xml element holding saved file, <value>null</value> if the group has not been saved</returns>
    public XmlElement Save(IGroup group)
    {
      lock (lockObject)
      {
        XmlElement grpToSave = null;
        if (group != null)
        {
          // A null group or a non-persistent group gives null, and the caller then leaves it out
          // of the saved model.
          if (group.IsPersistent)
          {
            grpToSave = CreateXmlSerializerElement();

            // the id of this Group
            XmlAttribute eltId = CreateXmlAttribute(_XML_GROUP_ID_ATTRIBUTE_NAME);
            eltId.Value = group.Id;
            grpToSave.SetAttributeNode(eltId);

            // Save child attributes of the group
            System.Collections.Generic.Dictionary<string, IExtendedAttribute> attributes = group.GetAttributes();
            if (attributes != null)
            {
              foreach (System.Collections.Generic.KeyValuePair<string, IExtendedAttribute> pair in attributes)
              {
                IExtendedAttribute child = pair.Value;
                // The dictionary can hold one attribute under several keys; only the entry whose
                // key equals the attribute's own Id is written, so each attribute appears once.
                if (child.Id != pair.Key)
                {
                  continue;
                }
                XmlElement savedAttribute = attributeSerializer.Save(child);
                if (savedAttribute != null)
                {
                  grpToSave.AppendChild(savedAttribute);
                }
              }
            }

            // Save my parameters ! not sub groups, just parameters
            SaveParamsRef(group, grpToSave);
            // Children are written as attributes, then ParamRef, then SubGroupRef. Load dispatches
            // by node name, so this order is not needed when reading.
            SaveSubGroupsRef(group, grpToSave);
          }
        }
        return grpToSave;
      }
    }

    /// <summary>
    /// Save the parameter references of a group
    /// </summary>
    /// <param name="groupToSave">The group which parameter references are to save</param>
    /// <param name="savedGroup">The Xml group element</param>
    private void SaveParamsRef(IGroup groupToSave, XmlElement savedGroup)
    {
      System.Collections.Generic.IDictionary<string, ParametersManager.Valorizations.Parameters.IParameter> mapRefParams =
					groupToSave.GetParametersByLocalId();
      foreach (System.Collections.Generic.KeyValuePair<string, ParametersManager.Valorizations.Parameters.IParameter> currentPair in mapRefParams)
      {
        XmlElement paramRefElt = CreateXmlElement("ParamRef");
        if (paramRefElt != null)
        {
          paramRefElt.SetAttribute("localId", currentPair.Key);
          // The first node of the parameter path is dropped. Load resolves what remains with
          // model.GetChild, so it is a path relative to the model.
          string fullPath = ElementPath._RemoveFirstNode(currentPair.Value.Path);
          paramRefElt.SetAttribute("fullPath", fullPath);
          savedGroup.AppendChild(paramRefElt);
        }
      }
    }

    /// <summary>
    /// Save the subgroups of a group
    /// </summary>
    /// <param name="groupToSave">The group which subgroups are to save</param>
    /// <param name="savedGroup">The Xml group element</param>
    private void SaveSubGroupsRef(IGroup groupToSave, XmlElement savedGroup)
    {
      System.Collections.Generic.IList<IGroup> listSubgroups = groupToSave.GetSubgroups();
      foreach (IGroup currentSubGroup in listSubgroups)
      {
        XmlElement subGroupRefElt = CreateXmlElement("SubGroupRef");
        if (subGroupRefElt != null)
        {
          // Only the sub group's id is stored. The sub group itself is saved as its own Group
          // element under the model.
          subGroupRefElt.SetAttribute("refId", currentSubGroup.Id);
          savedGroup.AppendChild(subGroupRefElt);
        }
      }
    }

    #endregion

    #region Methods : loading datas

    /// <summary>
    /// Load a group from saved datas
    /// </summary>
    /// <param name="group">The group to load with saved datas</param>
    /// <param name="xmlNode">The top Xml node of the content to be loaded</param>
    /// <param name="model">The model to be using for loading</param>
    public void Load(Group group, XmlNode xmlNode, IModel model)
    {
      lock (lockObject)
      {
        if ((xmlNode != null) && (group != null))
        {
          bool doLoad = CanLoad(xmlNode);
          if (doLoad)
          {
            XmlNode current = xmlNode.FirstChild;
            for (; current != null; current = current.NextSibling)
            {
              // Registered serializers are tried first. A node whose name no registered serializer
              // claims falls through to the ParamRef and SubGroupRef checks, and any other node is
              // ignored.
              Serializer matchingSerializer = FindMatchingRegisteredSerializer(current);
              if (matchingSerializer != null)
              {
                string serializerName_ = matchingSerializer.Name;
                switch (serializerName_)
                {
                  case AttributeSerializer._SERIALIZATOR_NAME:
                    {
                      string attrId = attributeSerializer.ReadItemId(current);
                      // The attribute must already exist on the group. Loading only changes
                      // existing attributes and never creates one.
                      Attribute setAttr = (Attribute)group.GetAttribute(attrId);
                      attributeSerializer.Load(setAttr, current);
                    }
                    break;
                }// switch (serializerName)
              } // if ( matchingSerializer != null )
              else
              {
                if (current.Name == "ParamRef")
                {
                  ParseParamRef(current, group, model);
                }
                else if (current.Name == "SubGroupRef")
                {
                  // The referenced group must already exist in the model. Reading the saved id
                  // does not create it.
                  ParseSubGroupRef(current, group, model);
                }
              }
            }// for
          }
        }
      }
    }

		/// <summary>
		/// Parse paramref element
		/// </summary>
		/// <param name="paramRefElt">The parameter reference Xml node</param>
		/// <param name="toLoad">The group receiving the parameter</param>
		/// <param name="currentModel">The model holding the parameter</param>
    private void ParseParamRef(XmlNode paramRefElt, Group toLoad, IModel currentModel)
		{
      // A ParamRef node written by SaveParamsRef always has both fullPath and localId. Reading
      // them assumes both are present.
      string fullPath = paramRefElt.Attributes["fullPath"].Value;
      string localId = paramRefElt.Attributes["localId"].Value;
			ParametersManager.Valorizations.Parameters.IParameter paramToAdd = (ParametersManager.Valorizations.Parameters.IParameter)currentModel.GetChild(fullPath);

			// Debug.Assert only runs in debug builds. In other builds the result of the lookup
			// goes to AddParameter unchecked.
			System.Diagnostics.Debug.Assert(paramToAdd != null);
			toLoad.AddParameter(paramToAdd, localId);
		}

		/// <summary>
		/// Parse subgroupref element
		/// </summary>
		/// <param name="subGroupElt">The sub group reference Xml node</param>
		/// <param name="toLoad">The group receiving the sub group</param>
		/// <param name="currentModel">The model holding the sub group</param>
    private void ParseSubGroupRef(XmlNode subGroupElt, Group toLoad, IModel currentModel)
		{
      string refId = subGroupElt.Attributes["refId"].Value;
			System.Diagnostics.Debug.Assert(currentModel != null);
      IGroup subGroupToAdd = currentModel.GetGroup(refId);
			System.Diagnostics.Debug.Assert(subGroupToAdd != null);
			toLoad.AddSubGroup(subGroupToAdd);
		}

    #endregion
  }
}
