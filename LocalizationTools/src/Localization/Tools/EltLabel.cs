/*
 * Holds one entry for the StatTrad lists: a code, such as a file path or label id, and a comment
 * that each list uses for a translation, a language list or a note.
 */
namespace Localization.Tools
{
    public class EltLabel
    {
        public string code = "";
        public string comment = "";
        public bool paramDrive = false;
        public bool traduitCh = false;
        public bool traduitDe = false;
        public bool traduitEn = false;
        public bool traduitEs = false;
        public bool traduitFr = false;
        public bool traduitIt = false;

        public EltLabel(string _code)
        {
            this.code = _code;
        }

        public EltLabel(string _code, string _comment)
        {
            this.code = _code;
            this.comment = _comment;
        }
    }
}
