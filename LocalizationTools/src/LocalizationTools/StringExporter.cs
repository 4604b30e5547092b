using System.Collections.Generic;
using System.IO;

namespace LocalizationTools
{
    /// <summary>
    /// Class to save a collection of StringData in a file.
    /// </summary>
    public class StringExporter
    {
        /// <summary>
        /// Stream that is used to write the user file
        /// </summary>
        private TextWriter output;

        /// <summary>
        /// Creates a new instance of the StringExporter
        /// </summary>
        /// <param name="output_p">Stream where to write the data</param>
        public StringExporter(Stream output_p)
        {
            this.output = new StreamWriter(output_p);
        }

        /// <summary>
        /// Exports a collection of StringData
        /// </summary>
        /// <param name="data_p">Collection of data</param>
        public void exportData(ICollection<StringData> data_p)
        {
            // A copy is taken because ICollection has no ForEach; the rows are written in the
            // collection's enumeration order.
            List<StringData> myList = new List<StringData>(data_p);
            myList.ForEach(this.writeData);
            // Flush is required because the StreamWriter buffers output and is never closed by
            // this class.
            this.output.Flush();
        }

        /// <summary>
        /// Writes a StringData instance in the stream
        /// </summary>
        /// <param name="data_p">StringData to export</param>
        private void writeData(StringData data_p)
        {
            // One line per record: id, original value and comment separated by tabs. A tab or
            // newline inside a value is written as is and splits the record.
            output.WriteLine("{0}\t{1}\t{2}", data_p.Id, data_p.OrgValue, data_p.Comment);
        }
    }
}
