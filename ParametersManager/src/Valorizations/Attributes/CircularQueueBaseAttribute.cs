using System;

using ParametersManager.Valorizations.RemoteAccess;
using ArchitectureLayer.Architecture;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Configurations;
using Tools;
using ParametersManager.Descriptors.RemoteAccess;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// Abstract base class for circular queue attributes.
    /// Base class for circular queue attributes.
    /// </summary>
    public abstract class CircularQueueBaseAttribute : Attribute
    {
        #region Functions

        /// <summary>
        /// clear the queue and remove all item of the queue.
        /// </summary>
        /// <param name="sender">the sender of the function if any.</param>
        /// <remarks>Sender is sometimes null for initialisation or internal purpose.</remarks>
        public abstract void Clear(object sender);
        #endregion Functions

        #region Constants

        /// <summary>
        /// Return value for function ItemExist() to indicate the searching item is not in the circular queue.
        /// </summary>
        protected const int _ReturnCodeItemNotFound =-1;
        #endregion Constants

        /// <summary>
        /// Constructor for circular queue attribute.
        /// </summary>
        /// <param name="type">The datatype of the attribute's elements.</param>
        /// <param name="myId">The identifier of the attribute.</param>
        /// <param name="asConstant">Set to true if the attribute is a constant.</param>
        /// <param name="initialValue">Initial value of the attribute.</param>
        protected CircularQueueBaseAttribute(IDataType type, string myId, bool asConstant, string initialValue):base(type, myId, asConstant, initialValue)
        {
        }
    }
}
