// Stand-in for the Syncfusion XlsIO library: workbook, worksheets and cells kept in a ClosedXML workbook.
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    internal sealed class Workbook : IWorkbook, IWorksheets
    {
        private readonly XLWorkbook book = new XLWorkbook();

        public Workbook(int worksheetCount)
        {
            for (int i = 1; i <= worksheetCount; i++)
                book.Worksheets.Add("Sheet" + i);
        }

        public IWorksheets Worksheets => this;

        public IWorksheet this[int index] => new Worksheet(book.Worksheet(index + 1));

        /// <summary>Writes the workbook in the Office Open XML format, also under an .xls name, which ClosedXML would refuse.</summary>
        public void SaveAs(string fileName)
        {
            using (var stream = System.IO.File.Create(fileName))
                book.SaveAs(stream);
        }

        public void Close() => book.Dispose();

        private sealed class Worksheet : IWorksheet
        {
            private readonly IXLWorksheet sheet;

            public Worksheet(IXLWorksheet sheet)
            {
                this.sheet = sheet;
                Range = new Range(sheet, null);
            }

            public string Name
            {
                get => sheet.Name;
                set => sheet.Name = value;
            }

            public IRange Range { get; }
        }

        private sealed class Range : IRange
        {
            private readonly IXLWorksheet sheet;
            private readonly IXLCell cell;

            public Range(IXLWorksheet sheet, IXLCell cell)
            {
                this.sheet = sheet;
                this.cell = cell;
            }

            public IRange this[int row, int column] => new Range(sheet, sheet.Cell(row, column));

            public string Text
            {
                get => cell.GetString();
                set => cell.Value = value;
            }

            /// <summary>
            /// Fits the whole sheet column to every cell in it, while the library fits the column
            /// to the cells of this range alone.
            /// </summary>
            public void AutofitColumns() => cell.WorksheetColumn().AdjustToContents();
        }
    }
}
