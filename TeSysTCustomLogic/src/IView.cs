/*
 * Contract for views refreshed from a Document and tied to a document id.
 */
namespace TeSysTCustomLogic.LogicFunctions
{
    public interface IView
    {
        void UpdateView(Document document);
        void UpdateChanges();
        int DocumentId { get; set; }
    }
}
