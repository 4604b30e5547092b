/*
 * Holds what a Brick knows about one field marked ConsumedPort: the published port id, whether the
 * port must be initialized first, the field itself and its declared type. It also holds the port
 * currently bound to that field. Brick creates one per field while loading, and SetConsumedPort
 * updates the bound port. The setter writes a debug line whenever an existing binding is replaced
 * or cleared. Dispose drops the references to the field and the port.
 */
using System;
using System.Reflection;
using ArchitectureLayer.Architecture.Attributes;
using System.Diagnostics;

namespace ArchitectureLayer.Architecture
{
    public class ConsumedPortInformation : IDisposable
    {
        readonly private string portId = string.Empty;
        readonly private Type portType = null;
        private FieldInfo fieldInfo;
        readonly bool initializationRequired = false;
        private IFunctionalPort consumedPort;

        private const string _DEBUG_CONSUMEDPORTSET = "Consumed port (%1/%2) is already set. Overwritten by %3/%4.";
        private const string _DEBUG_CONSUMEDPORTRELEASED = "Consumed port (%1/%2) released.";

        /// <summary>
        /// The id and the initialization flag come from the attribute, and the type from the
        /// field's declared type; these cannot change after construction.
        /// </summary>
        public ConsumedPortInformation (ConsumedPort consumedPortAttribute, FieldInfo reflectedFieldInfo)
        {
            fieldInfo = reflectedFieldInfo;

            portId = consumedPortAttribute.PublishedPortId;
            initializationRequired = consumedPortAttribute.InitializationIsRequired;
            
            portType = reflectedFieldInfo.FieldType;
        }

        public string PortId
        {
            get
            {
                return portId;
            }
        }

        public Type PortType
        {
            get
            {
                return portType;
            }
        }

        public FieldInfo FieldInfo
        {
            get
            {
                return fieldInfo;
            }
        }


        public bool InitializationRequired
        {
            get
            {
                return initializationRequired;
            }
        }

        public IFunctionalPort ConsumedPort
        {
            get
            {
                return consumedPort;
            }
            // Logs only when a port was already bound: a replacement logs both owners' FullIds and
            // the new port's Id, and a null value logs a release. Debug.WriteLine output appears
            // only in debug builds.
            set
            {
                if (consumedPort != null)
                {
                    if (value != null)
                    {
                        Debug.WriteLine(_DEBUG_CONSUMEDPORTSET.Replace("%1", consumedPort.Owner.FullId).
                           Replace("%2", this.portId).
                           Replace("%3", value.Owner.FullId).
                           Replace("%4", value.Id));
                    }
                    else
                    {
                        Debug.WriteLine(_DEBUG_CONSUMEDPORTRELEASED.Replace("%1", consumedPort.Owner.FullId).
                            Replace("%2", this.portId));
                    }
                }
                consumedPort = value;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Clears the fields directly, so no release line is logged.
        /// </summary>
        public void Dispose()
        {
            fieldInfo = null;
            consumedPort = null;
        }

        #endregion
    }
}
