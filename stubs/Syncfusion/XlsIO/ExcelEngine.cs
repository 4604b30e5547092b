// Stand-in for the Syncfusion XlsIO library: the engine that hands out the application, on ClosedXML.
using System;

namespace Syncfusion.XlsIO
{
    public class ExcelEngine : IDisposable
    {
        public ExcelEngine()
        {
            Excel = new Application();
        }

        public IApplication Excel { get; }

        public void Dispose()
        {
        }

        private sealed class Application : IApplication, IWorkbooks
        {
            public IWorkbooks Workbooks => this;

            public IWorkbook Create(int worksheetCount) => new Workbook(worksheetCount);
        }
    }
}
