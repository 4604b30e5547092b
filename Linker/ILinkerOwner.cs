namespace Linker
{
    /// <summary>
    /// Owner of a linker: told the new value of each linked attribute with the key it was linked under.
    /// </summary>
    public interface ILinkerOwner
    {
        void NotificationLinkedDataHasChanged(object objectId, object newValue);
    }
}
