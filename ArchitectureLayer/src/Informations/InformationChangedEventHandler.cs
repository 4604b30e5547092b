/*
 * Delegate carrying an information id and its new value, both as strings.
 */
namespace ArchitectureLayer.Informations
{
    public delegate void InformationChangedEventHandler(string infoId, string newValue);
}
