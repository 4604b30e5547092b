// Stand-in for Netron.GraphLib: IGraphSite, the canvas as seen by the entities it holds.
namespace Netron.GraphLib.Interfaces
{
    public interface IGraphSite
    {
        GraphAbstract Abstract { get; }

        ConnectionCollection Connections { get; }

        void Invalidate();
    }
}
