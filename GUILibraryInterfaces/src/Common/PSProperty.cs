/*
 * An empty base class with only a parameterless constructor; PSReferencedPanel derives from it.
 */
namespace GUILibraryInterfaces.Common
{
    public class PSProperty
    {
        public PSProperty()
        { }
    }
}
