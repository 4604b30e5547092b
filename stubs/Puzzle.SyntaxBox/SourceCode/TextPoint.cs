// Stand-in for the Puzzle SyntaxBox editor library (no package serves it): a place in a document, X the
// column and Y the row, both from zero.
namespace Puzzle.SourceCode
{
    public class TextPoint
    {
        public TextPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }

        public int Y { get; set; }
    }
}
