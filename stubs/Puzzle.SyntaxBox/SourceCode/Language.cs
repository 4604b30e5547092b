// Stand-in for the Puzzle SyntaxBox editor library (no package serves it): a syntax by its name. The stand-in
// colours no syntax, so a language only names what the document is parsed as.
namespace Puzzle.SourceCode
{
    public class Language
    {
        public Language(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
