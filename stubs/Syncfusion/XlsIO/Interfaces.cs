// Stand-in for the Syncfusion XlsIO library: the application, workbook, worksheet and range interfaces.
namespace Syncfusion.XlsIO
{
    /// <summary>
    /// These interfaces declare only a few of the members that the library's interfaces carry.
    /// </summary>
    public interface IApplication
    {
        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        IWorkbook Create(int worksheetCount);
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }

        void SaveAs(string fileName);

        void Close();
    }

    public interface IWorksheets
    {
        IWorksheet this[int index] { get; }
    }

    public interface IWorksheet
    {
        string Name { get; set; }

        IRange Range { get; }
    }

    public interface IRange
    {
        IRange this[int row, int column] { get; }

        string Text { get; set; }

        void AutofitColumns();
    }
}
