/*
 * Dispatches a topology notification to one of two virtual hooks, chosen by a TopologyServiceType
 * value in the first argument. For BeforeTopologyUpdate, the second and third arguments are the
 * devices to unload and to load. For AfterTopologyUpdate, they are the devices already unloaded
 * and loaded. Both hooks are empty here, so subclasses override them to react, and every path
 * returns an empty array.
 */
using System.Collections.Generic;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

namespace RENLAVO.SysDev.System
{
    public class TopologyService : SynchronousService
    {
        #region Constants

        /// <summary>
        /// Service identifier.
        /// </summary>
        public const string SERVICE_ID = "TopologyService";

        #endregion

        #region Constructor

        /// <summary>
        /// Instanciate a TopologyService with the service owner.
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public TopologyService(IServiceOwner serviceOwner)
            : base(TopologyService.SERVICE_ID, serviceOwner)
        {
        }
        #endregion

        #region Methods redefinition

        protected override object[] DoExecute(params object[] arguments)
        {
            // The argument count is checked only in debug builds; in release an empty array throws
            // IndexOutOfRangeException at arguments[0].
            global::System.Diagnostics.Debug.Assert(arguments.Length > 0);
            

            // If the first argument is null or not a TopologyServiceType, the type stays None, so
            // no hook is called.
            TopologyServiceType topologuyServiceType = TopologyServiceType.None;
            if (typeof(TopologyServiceType).IsInstanceOfType(arguments[0]))
            {
                topologuyServiceType = (TopologyServiceType)arguments[0];
            }

            switch (topologuyServiceType)
            {
                // None fails only in debug builds and otherwise returns an empty array without
                // calling a hook.
                case TopologyServiceType.None:
                    global::System.Diagnostics.Debug.Fail("No service type provided to service TopologyService");
                    return new object[] { };
                case TopologyServiceType.BeforeTopologyUpdate:
                    global::System.Diagnostics.Debug.Assert((arguments.Length > 1));
                    // The as cast yields null for a wrongly typed argument. Only the debug asserts
                    // catch this, so in release the null reaches the hook, while a missing
                    // argument throws IndexOutOfRangeException.
                    Dictionary<string, string> devicesToBeUnloaded = arguments[1] as Dictionary<string, string>;
                    global::System.Diagnostics.Debug.Assert(devicesToBeUnloaded != null);

                    global::System.Diagnostics.Debug.Assert((arguments.Length > 2));
                    Dictionary<string, string> devicesToBeLoaded = arguments[2] as Dictionary<string, string>;
                    global::System.Diagnostics.Debug.Assert(devicesToBeLoaded != null);

                    BeforeTopologyUpdate(devicesToBeUnloaded, devicesToBeLoaded);
                    return new object[] { };
                
                case TopologyServiceType.AfterTopologyUpdate:
                    global::System.Diagnostics.Debug.Assert((arguments.Length > 1));
                    // Same argument layout as the Before case: index 1 holds the unloaded devices
                    // and index 2 the loaded ones, both string-to-string dictionaries.
                    Dictionary<string, string> unloadedDevices = arguments[1] as Dictionary<string, string>;
                    global::System.Diagnostics.Debug.Assert(unloadedDevices != null);

                    global::System.Diagnostics.Debug.Assert((arguments.Length > 2));
                    Dictionary<string, string> loadedDevices = arguments[2] as Dictionary<string, string>;
                    global::System.Diagnostics.Debug.Assert(loadedDevices != null);

                    AfterTopologyUpdate(unloadedDevices, loadedDevices);

                    return new object[] { };
                // Any other enum value fails in debug builds and returns an empty array.
                default:
                    global::System.Diagnostics.Debug.Fail("Unknown service type provided to service TopologyService");
                    return new object[] { };

                    

            }
        }



        #endregion
        /// <summary>
        /// Called for BeforeTopologyUpdate requests; it does nothing unless a subclass overrides
        /// it.
        /// </summary>
        protected virtual void BeforeTopologyUpdate(Dictionary<string,string> devicesToBeUnloaded, Dictionary<string,string> devicesToBeLoaded){
        }

        /// <summary>
        /// Called for AfterTopologyUpdate requests; it does nothing unless a subclass overrides it.
        /// </summary>
        protected virtual void AfterTopologyUpdate(Dictionary<string,string> unloadedDevices, Dictionary<string,string> loadedDevices)
        {

        }
    }
}
