/*
 * Immutable holder pairing an owner element id with one of its consumed ports, given by id and
 * type; the values are fixed in the constructor and exposed read-only.
 */
using System;

namespace ArchitectureLayer.Architecture
{
    internal class TargetPortInformation
    {
        private readonly string ownerId;
        private readonly string consumedPortId;
        private readonly Type consumedPortType;

        /// <summary>
        /// No argument is checked, so null ids or a null type are stored as given.
        /// </summary>
        public TargetPortInformation(string ownerArchitectureElementId, string ownerConsumedPortId, Type ownerConsumedPortType)
        {
            ownerId = ownerArchitectureElementId;
            consumedPortId = ownerConsumedPortId;
            consumedPortType = ownerConsumedPortType;
        }

        public string OwnerId {
            get { return ownerId; }
        }
        public string ConsumedPortId {
            get { return consumedPortId; }
        }
        public Type ConsumedPortType {
            get { return consumedPortType; }
        }
    }
}
