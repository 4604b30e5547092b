/*
 * A plain data holder for a diagnosis entry: code, long label, cause and remedy strings, each null
 * until set.
 */
namespace GUILibraryInterfaces.DataObjects.FlatGridModel
{
    public class DiagnosisData
    {
        public string Code { get; set; }

        public string LongLabel { get; set; }

        public string Cause { get; set; }

        public string Remedy { get; set; }

        public DiagnosisData()
        {
        }
    }
}
