/*
 * Identifies a CAN connection by its node ID alone: two of these parameter objects are equal, and
 * hash alike, exactly when their node IDs match, ignoring any other ConnectionParams state.
 */
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.CANProt
{
    internal class CANConnectionParams : ConnectionParams
    {
        private readonly byte nodeID;

        // initialise specific parameters
        public CANConnectionParams(byte nodeID)
        {
            this.nodeID = nodeID;
        }

        public override bool Equals(object obj)
        {
            CANConnectionParams cANConnectionParams = obj as CANConnectionParams;
            return cANConnectionParams != null && cANConnectionParams.nodeID == this.nodeID;
        }

        public override int GetHashCode()
        {
            return nodeID.GetHashCode();
        }
    }
}
