/*
 * Input service that returns the user connection information from the owner's protocols manager as
 * a string. Decoding and encoding pass their arrays through unchanged, so the caller gets a
 * one-element array holding that string.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using System.Diagnostics;
using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.SysDev.System
{
    class GetUserConnectionInfoService : Device.InputService
    {
        public GetUserConnectionInfoService(DeviceBrick serviceOwner)
            : base("GetUserConnectionInfo", serviceOwner)
        {
        }

        protected override object[] DecodeParameters(object[] parameters)
        {
            return parameters;
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            // The assertion expects exactly one incoming parameter, though its value is not used.
            // It only runs in debug builds.
            Debug.Assert(parameters.Length == 1);
            string res = serviceOwner.ProtocolsManager.GetUserConnectionInfoAsString();
            return new object[] { res };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }
    }
}
