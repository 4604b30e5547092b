namespace ArchitectureLayer.Services
{
    /// <summary>
    /// Marks what owns services; the services manager keys each service by its id and its owner.
    /// </summary>
    public interface IServiceOwner
    {
    }
}
