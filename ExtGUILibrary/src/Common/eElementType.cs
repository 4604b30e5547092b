/*
 * Enumeration with two element kinds, Property and Attribute.
 */
namespace ExtGUILibrary.Common
{
    public enum eElementType
    {
        Property,
        Attribute,
    }
}
