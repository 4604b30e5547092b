using System;
using Netron.GraphLib;

namespace Zallanex.FunctionBlock.Core
{
    /// <summary>
    /// A pin of a function block. An output takes several links, an input one; RegisterAlloted tells that the
    /// register of the output's wire is already given.
    /// </summary>
    [Serializable]
    public class FunctionBlockConnector : Connector
    {
        public FunctionBlockConnector(FunctionBlockUIBase owner, ConnectorType connectorType, string text)
            : this(owner, connectorType, DataType.Analog, text)
        {
        }

        public FunctionBlockConnector(FunctionBlockUIBase owner, ConnectorType connectorType, DataType dataType, string text)
            : base(owner, text, connectorType != ConnectorType.Input)
        {
            ConnectorType = connectorType;
            DataType = dataType;
        }

        public ConnectorType ConnectorType { get; private set; }

        public DataType DataType { get; private set; }

        public bool RegisterAlloted { get; set; }
    }
}
