/*
 * Exposes a fixed list of data-access items that can be listed, read and written through XML
 * buffers. ExecuteService dispatches on the first argument. "Get" describes every item, "Read"
 * describes only the items named by DtmItemSelection elements, and "Write" hands each matching
 * DtmItem element to that item's SetDataItem. The constructor builds the list once with a single
 * CommunicationProtocolId item, and all three paths match request ids against it. Descriptions
 * share one shape: an FDT root in the item-list schema namespace holding a DtmItemInfoList of
 * DtmItemInfo entries, whose id, name and dataType attributes are qualified by the data types
 * schema namespace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using ArchitectureLayer.Services;
using Tools.Xml;
namespace RENLAVO.SysDev.System
{
    [DefaultService(true)]
    class ManageItemListService : InputService
    {
        private const string FdtElement = "FDT";
        private const string DataItemInfoListElement = "DtmItemInfoList";
        private const string DataItemElement = "DtmItemInfo";
        private const string IdAttribute = "id";
        private const string NameAttribute = "name";
        private const string DataTypeAttribute = "dataType";
        private const string ItemTypeAttribute = "itemType";
        private const string ItemKindAttribute = "itemKind";
        private const string ItemKindElement = "ItemKind";
        /// <summary>
        /// Default namespace of the root FDT element, separate from the data types namespace used
        /// to qualify attributes.
        /// </summary>
        private const string fdtNameSpace = "x-schema:DTMItemListSchema.xml";
        private const string _NS_FDT_PREFIX = "fdt";
        /// <summary>
        /// Namespace of the id, name and dataType attributes, used both when writing descriptions
        /// and when reading ids from requests; the fdt prefix is bound to it on the root.
        /// </summary>
        private const string _NS_FDT_DATATYPES_SCHEMA = "x-schema:FDTDataTypesSchema.xml";
        private SystemDeviceBrick systemDevice;
        /// <summary>
        /// Items known to this service; ids in requests are compared to item.Id with case-sensitive
        /// ordinal equality.
        /// </summary>
        private List<IDataAccessItem> items = new List<IDataAccessItem>();

        public ManageItemListService(SystemDeviceBrick serviceOwner)
            : base("ManageItemListService", serviceOwner)
        {
            systemDevice = serviceOwner;
            items.Add(new CommunicationProtocolId());

        }
        #region InputService
        protected override object[] DecodeParameters(object[] parameters)
        {
            return parameters;
        }

        protected override object[] ExecuteService(object[] arguments)
        {
            object[] results = null;
            if ((arguments != null) && (arguments.Length > 0))
            {
                object[] args = arguments;
                if ((args != null) && (args.Length > 0))
                {
                    string arg = args[0] as string;
                    if (!string.IsNullOrEmpty(arg))
                    {
                        // Any other command, or Read or Write without a second argument, leaves
                        // results null.
                        switch (arg)
                        {
                            case "Read":
                                if (args.Length > 1)
                                {
                                    // A non-string second argument becomes null through the as
                                    // cast.
                                    results = ReadItemList(args[1] as string);
                                }
                                break;
                            case "Write":
                                if (args.Length > 1)
                                {
                                    results = WriteItems(args[1] as string);
                                }
                                break;
                            case "Get":
                                results = GetItemList();
                                break;
                        }
                    }
                }
            }
            return results;
        }
        private object[] WriteItems(string itemsInfo)
        {
            Trace.Write("IDtmSingleInstanceDataAccess:Write: ManageItemListService :WriteItems() started");
            object[] result = new object[1];


            List<string> datasId = new List<string>();


            XmlReader reader = Reading.CreateXmlReader(itemsInfo, true, true, true);
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.Element) && reader.Name.Equals("DtmItem"))
                {
                    // The id must be qualified by the data types namespace; an element with only
                    // an unqualified id attribute is skipped.
                    string id = reader.GetAttribute(IdAttribute, _NS_FDT_DATATYPES_SCHEMA);

                    if (!string.IsNullOrEmpty(id))
                    {
                        foreach (IDataAccessItem item in items)
                        {
                            Trace.Write("IDtmSingleInstanceDataAccess:Write: ManageItemListService :WriteItems() ItemId from frame/Master: " + id);
                            Trace.Write("IDtmSingleInstanceDataAccess:Write: ManageItemListService :WriteItems() ItemId defined by dtm in IDtmSingleInstanceDataAccess::GetItemList(): " + item.Id);

                            // Every item is compared against the id, so a mismatch trace is
                            // written for each item that doesn't match.
                            if (!item.Id.Equals(id))
                            {
                                Trace.Write("Difference in item Id defined by dtm(in IDtmSingleInstanceDataAccess::GetItemList()) and itemId from frame/master");
                            }

                            if (item.Id.Equals(id))
                            {
                                // The kernel is assigned just before SetDataItem, which receives
                                // the reader still positioned on the DtmItem element.
                                item.Kernel = kernel;
                                item.SetDataItem(reader);
                                // An id is added once per matching element, so an id written twice
                                // appears twice in the returned list.
                                datasId.Add(item.Id);
                            }
                        }
                    }
                }
            }
            // The result holds a List<string> of written ids, not XML.
            result[0] = datasId;
            return result;
        }
        private object[] GetItemList()
        {
            KeyValuePair<string, string> fdtNamespace = new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);

            StringBuilder buffer = new StringBuilder();
            // The writer setup and root match GetSelectedItemList, so that Get and Read return the
            // same structure.
            XmlWriter writer = Writing.CreateXmlWriter(false, true, buffer);
            Writing.StartBuffer(writer, FdtElement, fdtNameSpace, new KeyValuePair<string, string>[] { fdtNamespace });
            writer.WriteStartElement(DataItemInfoListElement);
            foreach (IDataAccessItem item in items)
            {
                writer.WriteStartElement(DataItemElement);
                writer.WriteAttributeString(IdAttribute, _NS_FDT_DATATYPES_SCHEMA, item.Id);
                writer.WriteAttributeString(NameAttribute, _NS_FDT_DATATYPES_SCHEMA, item.Name);
                writer.WriteAttributeString(DataTypeAttribute, _NS_FDT_DATATYPES_SCHEMA, item.DataType);
                // itemType is written without a namespace, unlike id, name and dataType, and
                // itemKind sits on a child ItemKind element.
                writer.WriteAttributeString(ItemTypeAttribute, item.ItemType);
                writer.WriteStartElement(ItemKindElement);
                writer.WriteAttributeString(ItemKindAttribute, item.ItemKind);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            Writing.CloseBuffer(writer);
            return new object[] { buffer.ToString() };
        }
        private object[] ReadItemList(string itemsSelectedInfo)
        {
            Trace.Write("IDtmSingleInstanceDataAccess:Read: ManageItemListService :ReadItems() started");
            object[] result = new object[1];
            List<string> dataItemIds = new List<string>();

            XmlReader reader = Reading.CreateXmlReader(itemsSelectedInfo, true, true, true);
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.Element) && reader.Name.Equals("DtmItemSelection"))
                {
                    string id = reader.GetAttribute(IdAttribute, _NS_FDT_DATATYPES_SCHEMA);

                    if (!string.IsNullOrEmpty(id))
                    {
                        foreach (IDataAccessItem item in items)
                        {
                            if (item.Id.Equals(id))
                            {
                                // Duplicate selections collapse to one, and ids with no matching
                                // item are dropped, so a request naming only unknown ids yields an
                                // empty DtmItemInfoList.
                                if (!dataItemIds.Contains(id))
                                    dataItemIds.Add(id);
                            }
                        }
                    }
                }
            }

            result = GetSelectedItemList(dataItemIds);

            return result;
        }
        private object[] GetSelectedItemList(List<string> dataItemIds)
        {
            KeyValuePair<string, string> fdtNamespace = new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);

            StringBuilder buffer = new StringBuilder();
            XmlWriter writer = Writing.CreateXmlWriter(false, true, buffer);
            Writing.StartBuffer(writer, FdtElement, fdtNameSpace, new KeyValuePair<string, string>[] { fdtNamespace });
            writer.WriteStartElement(DataItemInfoListElement);
            // Entries follow the order of the items list, not the order of the request.
            foreach (IDataAccessItem item in items)
            {
                if (dataItemIds.Contains(item.Id))
                {
                    writer.WriteStartElement(DataItemElement);
                    writer.WriteAttributeString(IdAttribute, _NS_FDT_DATATYPES_SCHEMA, item.Id);
                    writer.WriteAttributeString(NameAttribute, _NS_FDT_DATATYPES_SCHEMA, item.Name);
                    writer.WriteAttributeString(DataTypeAttribute, _NS_FDT_DATATYPES_SCHEMA, item.DataType);
                    writer.WriteAttributeString(ItemTypeAttribute, item.ItemType);
                    writer.WriteStartElement(ItemKindElement);
                    writer.WriteAttributeString(ItemKindAttribute, item.ItemKind);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            Writing.CloseBuffer(writer);
            return new object[] { buffer.ToString() };
        }
        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }
        #endregion InputService
    }
}
