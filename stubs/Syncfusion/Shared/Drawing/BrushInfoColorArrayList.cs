// Stand-in for the Syncfusion drawing library: the list of colours of a multi-colour gradient.
using System.Collections.Generic;
using System.Drawing;

namespace Syncfusion.Drawing
{
    public class BrushInfoColorArrayList : List<Color>
    {
        public BrushInfoColorArrayList()
        {
        }

        public BrushInfoColorArrayList(Color[] colors) : base(colors)
        {
        }
    }
}
