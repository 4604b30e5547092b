namespace Linker
{
    /// <summary>
    /// Links keys to parameters-manager attributes given as "parameters manager id|attribute path".
    /// </summary>
    public interface ILinker
    {
        void RegisterLink(object key, string attributeFullPath);

        void UnRegisterLink(object key);

        void ChangeModelData<T>(object key, T value);

        void Unload();
    }
}
