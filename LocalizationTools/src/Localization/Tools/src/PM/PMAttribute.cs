/*
 * Pairs an attribute name with a flag saying whether it is localizable; TranslationByTemplate uses
 * it for declared attributes and for template members.
 */
namespace Localization.Tools.src.PM
{
    public class PMAttribute
    {
        public string name = "";
        public bool localizable = false;

        public PMAttribute() { }

        public PMAttribute(string n, bool _localizable)
        {
            name = n;
            localizable = _localizable;
        }
    }
}
