// Stand-in for the Puzzle SyntaxBox editor library (no package serves it): the parser of a document, set up
// from a language or from a syntax file, whose name becomes the language's.
using System.IO;

namespace Puzzle.SourceCode
{
    public class Parser
    {
        public Language Language { get; private set; }

        public void Init(Language language)
        {
            Language = language;
        }

        public void Init(string syntaxFile)
        {
            if (!File.Exists(syntaxFile))
            {
                throw new FileNotFoundException("The syntax file is missing.", syntaxFile);
            }
            Language = new Language(Path.GetFileNameWithoutExtension(syntaxFile));
        }
    }
}
