/*
 * Takes the active communication protocol from an XML instance-data fragment and writes it into
 * the system device's parameter model. SetDataItem first parses a DtmItem element, reading forward
 * until it reaches a prefixed StringData child, and stores that child's string attribute in Data.
 * It then finds the parameter model brick through the kernel and writes Data, lower-cased, into
 * the current protocol attribute. The Kernel setter must run before SetDataItem, or the model
 * update is skipped. GetDataItem writes nothing, and the fixed properties give the item's id,
 * name, data type, type and kind.
 */
using System;
using System.Xml;
using System.Diagnostics;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.SysDev.System
{
    [DefaultService(true)]
    class CommunicationProtocolId : IDataAccessItem
    {
        #region Private Fields

        const string DataItemElement          = "DtmItem";
        const string IdAttribute              = "id";
        const string DataElement              = "StringData";
        const string stringAttribute          = "string";
        /// <summary>
        /// The namespace used for the id attribute when the unqualified lookup returns null.
        /// </summary>
        const string _NS_FDT_DATATYPES_SCHEMA = "x-schema:FDTDataTypesSchema.xml";
        
        /// <summary>
        /// Stays null until the Kernel setter runs. While it is null, SetDataItem still parses the
        /// XML but does not change the model.
        /// </summary>
        private ArchitectureLayer.Architecture.IKernel kernel = null;

        #endregion

        #region IDataAccessItem Members

        public CommunicationProtocolId()
        {
        }

        /// <summary>
        /// Reads the active communication protocol from the instance data
        /// and stores it, in lower case, in the current protocol attribute.
        /// </summary>
        /// <param name="dataItemReader"></param>
        public void SetDataItem(XmlReader dataItemReader)
        {
            #region INSTANCE DATA FORMAT
            /*
            <DtmItem
             types : xmlns="x-schema/UserIntfSchema.xml" xmlns:types="x-schema:FDTDataTypesSchema.xml"
             id="activeProtocolId"
             types : dataType="ascii"
             types : type="specific" kind="device"
             varName="activeProtocol"
            >
             <types:StringData string="DD_RS232_MODULE"
             </types:StringData>
            */
            #endregion

            if (dataItemReader != null
                && dataItemReader.NodeType == XmlNodeType.Element
                && dataItemReader.Name.Equals(DataItemElement)
                && dataItemReader.AttributeCount > 0)
            {
                // The id attribute is looked up unqualified first, then in the FDT data types namespace.
                string itemId = dataItemReader.GetAttribute(IdAttribute) ?? dataItemReader.GetAttribute(IdAttribute, _NS_FDT_DATATYPES_SCHEMA);
                Trace.Write("IDtmSingleInstanceDataAccess:Write: CommunicationProtocolId :SetDataItem() itemID: " + itemId);
                if (!string.IsNullOrEmpty(itemId))
                {
                    // Reads forward node by node from the DtmItem element. The loop stops at the
                    // first matching StringData element or at the end of the reader, so any
                    // elements before the match are consumed.
                    while (dataItemReader.Read())
                    {
                        if (dataItemReader.NodeType == XmlNodeType.Element)
                        {
                            // The expected name is built from the current node's own prefix, so
                            // any prefix matches. For example, prefix "types" gives
                            // "types:StringData". An unprefixed element gives ":StringData", which
                            // never equals its plain name, so it is skipped.
                            string itemString = dataItemReader.Prefix + ":" + DataElement;
                            if (dataItemReader.Name.Equals(itemString) && dataItemReader.AttributeCount > 0)
                            {
                                // GetAttribute returns null when the attribute is absent, which
                                // leaves Data null.
                                Data = dataItemReader.GetAttribute(stringAttribute);
                                Trace.Write("IDtmSingleInstanceDataAccess:Write: CommunicationProtocolId :SetDataItem() item data: " + Data);
                                break;
                            }
                        }
                    }
                }
            }

            // The model update runs even when parsing found no data. It uses whatever Data
            // currently holds.
            try
            {
                const string atrId = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentCommProtocol";
                const string mdlId = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

                if (this.kernel != null && this.kernel.DomainId != null)
                {
                    // The model brick's id is the kernel's domain id followed by mdlId.
                    ParametersManagerBrick mdlBrick = kernel.ElementsProvider.GetElement(kernel.DomainId + mdlId) as ParametersManagerBrick;

                    if (mdlBrick != null)
                    {
                        IAttribute atrAttribute = mdlBrick.GetElement(atrId) as IAttribute;

                        if (atrAttribute != null)
                        {
                            // Data keeps its value from any earlier call when this call's XML
                            // supplied none, so that earlier value is written again. A null or
                            // empty Data changes nothing.
                            if (!string.IsNullOrEmpty(Data))
                            {
                                // Lower-cased with the invariant culture; for example,
                                // DD_RS232_MODULE is written as dd_rs232_module.
                                atrAttribute.ChangeFrom(this, Data.ToLowerInvariant());
                                Trace.Write("IDtmSingleInstanceDataAccess:Write: CommunicationProtocolId :Set SupportedProtocols attribute: " + atrAttribute.AsString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the lookup or the change are reported as a logged error and do
                // not propagate to the caller.
                kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.logged, "Error occured while setting communication parameters data.\r\nMessage:" + ex.Message);
            }
        }

        /// <summary>
        /// Writes nothing to the writer.
        /// </summary>
        public void GetDataItem(XmlWriter writer)
        {
        }

        /// <summary>
        /// The fixed id, name, data type, item type and kind match the attributes of the DtmItem
        /// element in the instance data format shown in SetDataItem.
        /// </summary>
        public string Id {
            get
            {
                return "activeProtocolId";
            }
        }

        public string Name {
            get
            {
                return "activeProtocol";
            }
        }

        public string DataType {
            get
            {
                return "ascii";
            }
        }

        public string ItemType {
            get
            {
                return "specific";
            }
        }

        public string ItemKind {
            get
            {
                return "device";
            }
        }

        public string Data {
            get;
            set;
        }

        /// <summary>
        /// Supplies the kernel that SetDataItem uses to find the parameter model brick.
        /// </summary>
        public ArchitectureLayer.Architecture.IKernel Kernel
        {
            set
            {
                this.kernel = value;
            }

            private get
            {
                return this.kernel;
            }
        }

        #endregion
    }
}
