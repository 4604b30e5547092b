namespace ArchitectureLayer.Architecture.ElementsProvider
{
    /// <summary>
    /// Marks what an ElementsProvider can register and hand out.
    /// </summary>
    public interface IAccessible
    {
    }
}
