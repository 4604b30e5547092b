/*
 * Keeps a table from attribute full paths to lists of handlers. On each Update call it resolves
 * every path to an attribute through the kernel and passes that attribute to the path's handlers.
 * The registration methods and Update share this one dictionary. The first node of a path names a
 * ParametersManagerBrick held by the kernel's elements provider, and the remaining nodes are the
 * attribute's path inside that brick.
 */
using System;
using System.Collections.Generic;
using DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;
using DeviceView.CommandPanel.Panels.Generic;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;

namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
    /// <summary>
    /// Basic command interface class with buttons and label.
    /// </summary>
    public class InterfaceComponentBase : IInterfaceComponent, ICommandToolCustomer
    {
        #region Private const.
        /// <summary>
        /// Function name placed in the debug messages that Update reports.
        /// </summary>
        private const string _FunctionNameUpdate = "Update";

        /// <summary>
        /// Format arguments: {0} is the component type, {1} the function name and {2} the full
        /// attribute path.
        /// </summary>
        private const string _ErrorMsgCanNotRetrieveParametersManagerFromPath =
            "{0}-{1} : can not retrieve the parameters manager from attribute path \"{2}\".";

        private const string _ErrorMsgCanNotRetrieveAttributeRelativePathFromFullPath =
            "{0}-{1} : can not retrieve the attribute relative path from full path \"{2}\".";

        private const string _ErrorMsgCanNotRetrieveAttributeFromFullPath =
            "{0}-{1} : can not retrieve the attribute with full path \"{2}\".";
        #endregion

        #region Private variables.

        /// <summary>
        /// Each key is a non-empty full path and each list holds at least one distinct handler; the
        /// register and unregister methods keep this true, and Update walks the entries in
        /// enumeration order.
        /// </summary>
        private readonly Dictionary<string, List<AttributeUpdateEventHandler>> updatableAttributeDescriptions =
            new Dictionary<string, List<AttributeUpdateEventHandler>>();

        private ArchitectureLayer.Architecture.IKernel kernel;
        #endregion

        #region Constructor.

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="kernel">Device kernel interface.</param>
        public InterfaceComponentBase(ArchitectureLayer.Architecture.IKernel kernel)
        {
            this.kernel = kernel;
        }
        #endregion

        /// <summary>
        /// Indicate that the attribute can be updated by the event.
        /// </summary>
        /// <param name="attributeFullPath">Full path of the attribute to update.</param>
        /// <param name="attributeUpdateHandler">Function to call to update the attribute.</param>
        protected void RegisterUpdatableAttribute(string attributeFullPath,
            AttributeUpdateEventHandler attributeUpdateHandler)
        {
            // Null or empty paths and null handlers are ignored without error.
            if (!string.IsNullOrEmpty(attributeFullPath) && (attributeUpdateHandler != null))
            {
                List<AttributeUpdateEventHandler> handlers = null;

                // The first registration for a path creates its list; later registrations reuse
                // it.
                if (!updatableAttributeDescriptions.ContainsKey(attributeFullPath))
                {
                    handlers = new List<AttributeUpdateEventHandler>();
                    updatableAttributeDescriptions.Add(attributeFullPath, handlers);
                }
                else
                {
                    handlers = updatableAttributeDescriptions[attributeFullPath];
                }

                // Delegates compare by target and method, so registering the same method of the
                // same object twice still gives one call per Update.
                if (!handlers.Contains(attributeUpdateHandler))
                {
                    handlers.Add(attributeUpdateHandler);
                }
            }
        }

        /// <summary>
        /// Indicate that the attribute will never be updated.
        /// </summary>
        /// <param name="attributeFullPath">Full path of the attribute.</param>
        /// <param name="attributeUpdateHandler">Function that was used for updating the attribute.</param>
        protected void UnregisterUpdatableAttribute(string attributeFullPath,
            AttributeUpdateEventHandler attributeUpdateHandler)
        {
            if (!string.IsNullOrEmpty(attributeFullPath))
            {
                if (updatableAttributeDescriptions.ContainsKey(attributeFullPath))
                {
                    List<AttributeUpdateEventHandler> handlers = updatableAttributeDescriptions[attributeFullPath];

                    // Removing a handler that is not registered does nothing, and a path whose
                    // list becomes empty is dropped so Update no longer resolves it.
                    if (handlers.Contains(attributeUpdateHandler))
                    {
                        handlers.Remove(attributeUpdateHandler);
                    }

                    if (!(handlers.Count > 0))
                    {
                        updatableAttributeDescriptions.Remove(attributeFullPath);
                    }
                }
            }
        }

        /// <summary>
        /// Indicate that all attributes will never be updated.
        /// </summary>
        protected void UnregisterUpdatableAttributes()
        {
            // Drops every path and handler at once; afterwards Update does nothing until new
            // registrations are made.
            updatableAttributeDescriptions.Clear();
        }

        #region Properties.
        protected ArchitectureLayer.Architecture.IKernel Kernel
        {
            get { return kernel; }
        }
        #endregion

        #region IInterfaceComponent Members

        public Panels.Generic.ICommandTool Tool
        {
            get { return tool; }
            set { tool = value; }
        }

        /// <summary>
        /// Backing field for Tool; this class only stores it.
        /// </summary>
        Panels.Generic.ICommandTool tool = null;

        /// <summary>
        /// Empty hooks for derived components; the base does nothing on initialize or release.
        /// </summary>
        public virtual void Initialize()
        {
        }

        public virtual void Release()
        {
        }

        #endregion

        #region IUpdatable Members

        public void Update()
        {
            // Handlers must not register or unregister paths while this loop runs, since changing
            // the dictionary during foreach makes the enumerator throw.
            foreach (KeyValuePair<string, List<AttributeUpdateEventHandler>> description in
                updatableAttributeDescriptions)
            {
                IAttribute attribute = null;
                string attributeFullPath = description.Key;
                // Example: a path whose nodes are A, B and C resolves brick A from the kernel and
                // then the attribute at B, C inside it.
                string parametersManagerPathTemp = ElementPath._GetFirstNode(attributeFullPath);
                if (!string.IsNullOrEmpty(parametersManagerPathTemp))
                {
                    // A missing brick leaves attribute null without any debug message; the
                    // handlers below are still called.
                    if (Kernel.ElementsProvider.ContainsElement(parametersManagerPathTemp))
                    {
                        ParametersManagerBrick parametersManagerBrick =
                            Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(parametersManagerPathTemp);
                        if (parametersManagerBrick != null)
                        {
                            string completePath = ElementPath._RemoveFirstNode(attributeFullPath);
                            if (!string.IsNullOrEmpty(completePath))
                            {
                                // The as cast yields null if the element is absent or is not an
                                // IAttribute; Debug.Assert and Debug.Fail act only in debug
                                // builds.
                                attribute = parametersManagerBrick.GetElement(completePath) as IAttribute;

                                System.Diagnostics.Debug.Assert(
                                    attribute != null,
                                    string.Format(
                                        System.Globalization.CultureInfo.InvariantCulture,
                                        _ErrorMsgCanNotRetrieveAttributeFromFullPath,
                                        GetType().FullName,
                                        _FunctionNameUpdate,
                                        attributeFullPath));
                            }
                            else
                            {
                                System.Diagnostics.Debug.Fail(
                                    string.Format(
                                        System.Globalization.CultureInfo.InvariantCulture,
                                        _ErrorMsgCanNotRetrieveAttributeRelativePathFromFullPath,
                                        GetType(),
                                        _FunctionNameUpdate,
                                        attributeFullPath));
                            }
                        }
                    }
                }
                else
                {
                    System.Diagnostics.Debug.Fail(
                        string.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            _ErrorMsgCanNotRetrieveParametersManagerFromPath,
                            GetType(),
                            _FunctionNameUpdate,
                            attributeFullPath));
                }

                // Handlers run even when resolution failed, so each must accept a null attribute.
                List<AttributeUpdateEventHandler> handlers = description.Value;

                // The count is read once before the loop, so handlers added to this list during
                // the calls are not run in this pass.
                int handlersCount = handlers.Count;
                for (int index = 0; index < handlersCount; index++)
                {
                    handlers[index](attribute);
                }
            }
        }
        #endregion

        #region Template delegates.

        /// <summary>
        /// Called by Update or its derivated when an update is request.
        /// </summary>
        public delegate void AttributeUpdateEventHandler(IAttribute attribute);
        #endregion
    }
}
