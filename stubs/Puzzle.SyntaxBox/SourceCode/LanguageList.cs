// Stand-in for the Puzzle SyntaxBox editor library (no package serves it): the languages that the library
// knows without a syntax file, which is plain text.
namespace Puzzle.SourceCode
{
    public class LanguageList
    {
        public Language[] ListLanguages()
        {
            return new Language[] { new Language("Text") };
        }
    }
}
