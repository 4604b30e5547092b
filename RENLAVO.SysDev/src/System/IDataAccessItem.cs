using System.Xml;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// One item of the instance data that the frame reads and writes through "ManageItemListService".
    /// </summary>
    interface IDataAccessItem
    {
        string Id { get; }
        string Name { get; }
        string DataType { get; }
        string ItemType { get; }
        string ItemKind { get; }
        ArchitectureLayer.Architecture.IKernel Kernel { set; }
        void SetDataItem(XmlReader dataItemReader);
        void GetDataItem(XmlWriter writer);
    }
}
