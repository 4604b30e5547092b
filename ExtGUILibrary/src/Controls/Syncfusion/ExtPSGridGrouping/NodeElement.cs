/*
 * Wraps a group or configuration element that is shown as a grid row. It ties the element's name
 * attribute to the row's "ExtPSGridGrouping_Name" column and picks a style through the group bar
 * setting for the element's node type. It also relays group structure changes and
 * "HideGroupStatus" changes as its own events. The constructor does the subscribing, and Release
 * (also run by the finalizer) detaches the name handler and the group handlers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;
using ExtGUILibrary.Common;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
	internal sealed class NodeElement
	{
		public delegate void NodeParameterAdded(IElement node, IParameter parameter);
		public delegate void NodeParameterRemoved(IElement node, IParameter parameter);
		public delegate void NodeSubNodeAdded(IElement node, IElement subNode);
		public delegate void NodeSubNodeRemoved(IElement node, IElement subNode);
		public delegate void NodeCleared(IElement node);
		public delegate void NodeHideStatusChanged(IElement node, IAttribute hiddenStatus);
		private DataRow m_dataRow;
		private IElement m_elemNode;
		private IExtendedAttribute m_nameAttribute;
		private IAttribute m_hideNodeAttribute;
		private IExtendedAttribute m_nodeTypeAttribute;
		private IAttribute m_styleElement;
		private Dictionary<string, StyleDefinitionSetting> m_ElementValueStyleDict;
		private string m_strName = string.Empty;
		private string m_strId = string.Empty;
		public event NodeElement.NodeParameterAdded OnNodeParameterAdded;
		public event NodeElement.NodeParameterRemoved OnNodeParameterRemoved;
		public event NodeElement.NodeSubNodeAdded OnNodeSubNodeAdded;
		public event NodeElement.NodeSubNodeRemoved OnNodeSubNodeRemoved;
		public event NodeElement.NodeCleared OnNodeCleared;
		public event NodeElement.NodeHideStatusChanged OnNodeHideStatusChanged;
		public NodeElement(DataRow dataRow, IElement elemNode, string nodeId, GroupBarDictionary groupBarSettingDict) : this(dataRow, elemNode, nodeId, groupBarSettingDict, null)
		{
		}
		/// <summary>
		/// Type is read here before m_nameAttribute is set, and it looks up and caches the
		/// element's "NodeType" attribute. A nodeLabel that is passed in takes priority over the
		/// group bar's linked attribute.
		/// </summary>
		public NodeElement(DataRow dataRow, IElement elemNode, string nodeId, GroupBarDictionary groupBarSettingDict, IExtendedAttribute nodeLabel)
		{
			string filterAttributeName = "HideGroupStatus";
			this.m_dataRow = dataRow;
			this.m_elemNode = elemNode;
			this.m_strId = nodeId;
			if (elemNode != null)
			{
				this.m_strName = elemNode.Id;
			}
			this.m_nameAttribute = nodeLabel;
			if (elemNode != null && groupBarSettingDict != null)
			{
				// With no group bar setting for this node type, there is no hide attribute, no
				// style element and no group event relaying; the name then comes only from
				// nodeLabel or the element Id.
				if (groupBarSettingDict.ContainsKey(this.Type))
				{
					GroupBarSetting groupBarSetting = groupBarSettingDict[this.Type];
					this.m_ElementValueStyleDict = groupBarSetting.ElementValueStyleDictionary;
					if (this.m_elemNode is IGroup)
					{
						IGroup group = this.m_elemNode as IGroup;
						if (nodeLabel == null)
						{
							this.m_nameAttribute = group.GetAttribute(groupBarSetting.LinkedAttributeName);
						}
						this.m_hideNodeAttribute = group.GetAttribute(filterAttributeName);
						// Only IGroup elements relay structure events; configurations get only the
						// name, hide and style links.
						group.OnGroupCleared += new GroupCleared(this.OnGroupCleared);
						group.OnSubGroupAdded += new SubGroupAdded(this.OnSubGroupAdded);
						group.OnSubGroupRemoved += new SubGroupRemoved(this.OnSubGroupRemoved);
						group.OnParameterAdded += new ParameterAdded(this.OnParameterAdded);
						group.OnParameterRemoved += new ParameterRemoved(this.OnParameterRemoved);
					}
					else
					{
						if (this.m_elemNode is IConfiguration)
						{
							IConfiguration configuration = this.m_elemNode as IConfiguration;
							if (nodeLabel == null)
							{
								this.m_nameAttribute = configuration.GetAttribute(groupBarSetting.LinkedAttributeName);
							}
							this.m_hideNodeAttribute = configuration.GetAttribute(filterAttributeName);
						}
					}
					// Property type reads a property of the name attribute, and Attribute type
					// reads an attribute of the element itself. Both are skipped when there is no
					// name attribute.
					if (this.m_nameAttribute != null)
					{
						if (groupBarSetting.StyleElementType == eElementType.Property)
						{
							this.m_styleElement = this.m_nameAttribute.GetProperty(groupBarSetting.StyleElementName);
						}
						else
						{
							if (groupBarSetting.StyleElementType == eElementType.Attribute)
							{
								if (this.m_elemNode is IGroup)
								{
									IGroup group2 = this.m_elemNode as IGroup;
									this.m_styleElement = group2.GetAttribute(groupBarSetting.StyleElementName);
								}
								else
								{
									if (this.m_elemNode is IConfiguration)
									{
										IConfiguration configuration2 = this.m_elemNode as IConfiguration;
										this.m_styleElement = configuration2.GetAttribute(groupBarSetting.StyleElementName);
									}
								}
							}
						}
					}
					if (this.m_hideNodeAttribute != null)
					{
						this.m_hideNodeAttribute.ValueChanged += new IAttributeValueChangedHandler(this.OnHideNodeAttribute_ValueChanged);
					}
				}
			}
			// A name attribute overrides the element Id as the name; it is written to the row at
			// once and kept in sync afterward.
			if (this.m_nameAttribute != null)
			{
				this.m_strName = this.m_nameAttribute.AsString();
				if (this.m_dataRow != null)
				{
					this.m_dataRow["ExtPSGridGrouping_Name"] = this.m_strName;
				}
				this.m_nameAttribute.ValueChanged += new IAttributeValueChangedHandler(this.m_nameAttribute_ValueChanged);
			}
		}
		/// <summary>
		/// Detaches the name handler and the five group handlers attached in the constructor.
		/// </summary>
		public void Release()
		{
			if (this.m_nameAttribute != null)
			{
				this.m_nameAttribute.ValueChanged -= new IAttributeValueChangedHandler(this.m_nameAttribute_ValueChanged);
			}
			if (this.m_elemNode != null)
			{
				if (this.m_elemNode is IGroup)
				{
					IGroup group = this.m_elemNode as IGroup;
					group.OnGroupCleared -= new GroupCleared(this.OnGroupCleared);
					group.OnSubGroupAdded -= new SubGroupAdded(this.OnSubGroupAdded);
					group.OnSubGroupRemoved -= new SubGroupRemoved(this.OnSubGroupRemoved);
					group.OnParameterAdded -= new ParameterAdded(this.OnParameterAdded);
					group.OnParameterRemoved -= new ParameterRemoved(this.OnParameterRemoved);
				}
			}
		}
		~NodeElement()
		{
			this.Release();
		}
		private void m_nameAttribute_ValueChanged(object sender, IAttribute attribute)
		{
			// Without a row, the cached name is not refreshed either.
			if (this.m_dataRow != null)
			{
				this.m_strName = attribute.AsString();
				this.m_dataRow["ExtPSGridGrouping_Name"] = this.m_strName;
			}
		}
		private void OnParameterRemoved(IGroup group, IParameter parameter)
		{
			if (this.OnNodeParameterRemoved != null)
			{
				this.OnNodeParameterRemoved(group, parameter);
			}
		}
		private void OnParameterAdded(IGroup group, IParameter parameter)
		{
			if (this.OnNodeParameterAdded != null)
			{
				this.OnNodeParameterAdded(group, parameter);
			}
		}
		private void OnSubGroupRemoved(IGroup group, IGroup subGroup)
		{
			if (this.OnNodeSubNodeRemoved != null)
			{
				this.OnNodeSubNodeRemoved(group, subGroup);
			}
		}
		private void OnSubGroupAdded(IGroup group, IGroup subGroup)
		{
			if (this.OnNodeSubNodeAdded != null)
			{
				this.OnNodeSubNodeAdded(group, subGroup);
			}
		}
		private void OnGroupCleared(IGroup group)
		{
			if (this.OnNodeCleared != null)
			{
				this.OnNodeCleared(group);
			}
		}
		private void OnHideNodeAttribute_ValueChanged(object sender, IAttribute attribute)
		{
			if (this.OnNodeHideStatusChanged != null)
			{
				// Handlers receive the wrapped element, not the sender.
				this.OnNodeHideStatusChanged(this.m_elemNode, attribute);
			}
		}
		public string Id
		{
			get
			{
				return this.m_strId;
			}
		}
		public string Name
		{
			get
			{
				return this.m_strName;
			}
		}
		public string ElementId
		{
			get
			{
				// Throws NullReferenceException when the node was built without an element.
				return this.m_elemNode.Id;
			}
		}
		public string Type
		{
			get
			{
				// Returns an empty string when no element is set or it has no "NodeType"
				// attribute; a found attribute is cached for later calls.
				string result = string.Empty;
				if (this.m_nodeTypeAttribute == null && this.m_elemNode != null)
				{
					if (this.m_elemNode is IGroup)
					{
						this.m_nodeTypeAttribute = (this.m_elemNode as IGroup).GetAttribute("NodeType");
					}
					else
					{
						if (this.m_elemNode is IConfiguration)
						{
							this.m_nodeTypeAttribute = (this.m_elemNode as IConfiguration).GetAttribute("NodeType");
						}
					}
				}
				if (this.m_nodeTypeAttribute != null)
				{
					result = this.m_nodeTypeAttribute.AsString();
				}
				return result;
			}
		}
		public StyleDefinitionSetting Style
		{
			get
			{
				// Looks up the style element's current text in the group bar's dictionary and
				// returns null when there is no element or no match. m_ElementValueStyleDict is
				// set whenever m_styleElement is, since both are assigned in the same branch.
				StyleDefinitionSetting result = null;
				string text = null;
				if (this.m_styleElement != null)
				{
					text = this.m_styleElement.AsString();
				}
				if (text != null)
				{
					if (this.m_ElementValueStyleDict.ContainsKey(text))
					{
						result = this.m_ElementValueStyleDict[text];
					}
				}
				return result;
			}
		}
		public bool HideNodeStatus
		{
			get
			{
				// Returns false when the element has no "HideGroupStatus" attribute or no group
				// bar setting matched.
				bool result = false;
				if (this.m_hideNodeAttribute != null)
				{
					result = this.m_hideNodeAttribute.AsBoolean();
				}
				return result;
			}
		}
		/// <summary>
		/// A plain flag that this class never reads or sets.
		/// </summary>
		public bool IsStyleApplied
		{
			get;
			set;
		}
	}
}
