using System;
using Netron.GraphLib;
using Netron.GraphLib.Interfaces;

namespace Zallanex.FunctionBlock.Core
{
    /// <summary>
    /// A wire between two function blocks, with the register (and bit, for a boolean wire) that carries its value.
    /// </summary>
    [Serializable]
    public class FunctionBlockConnection : Connection
    {
        public FunctionBlockConnection(IGraphSite site)
            : base(site)
        {
        }

        public ushort RegisterAddress { get; set; }

        public ushort BitPosition { get; set; }
    }
}
