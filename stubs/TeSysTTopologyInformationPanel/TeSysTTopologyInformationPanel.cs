// Stand-in for the TeSysT topology information panel, a screen that is not in the tree (its TeSysU twin is TeSysUTopologyInformationPanel):
// only the values that the TeSysT system services read from it.
namespace TeSysTTopologyInformationPanel
{
    public class TeSysTTopologyInformationPanel
    {
        /// <summary>
        /// The network protocol the panel shows; empty while no panel has shown one.
        /// </summary>
        public static string NETWORK_PROTOCOL = string.Empty;

        /// <summary>
        /// The controller's current range (A) and its lowest setting (A), for the FLA limits.
        /// </summary>
        public static float TESYST_RANGE = 8;
        public static float TESYS_RANGE_MIN = 0.4f;
    }
}
