namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// The first argument of the "TopologyService": the step of a topology update it is told of.
    /// </summary>
    public enum TopologyServiceType
    {
        None,
        BeforeTopologyUpdate,
        AfterTopologyUpdate
    }
}
