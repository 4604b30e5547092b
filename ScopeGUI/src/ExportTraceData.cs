/*
 * Exports a list of scope traces to a file whose extension picks one of five writers: an XML trace
 * format, plain text, an Excel workbook, CSV or ASCII. Every writer skips traces of type Free and
 * traces with no points. Every writer except the XML one starts with a header of domain id,
 * current time and machine name. Per-trace labels come from GetParameterName, and points are
 * written in the order RealData enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ScopeGUI.Architecture.ScopeModel;
using Syncfusion.XlsIO;
using System.Xml;
using System.Text;
using ScopeGUI.Properties;

namespace ScopeGUI
{
	public class ExportTraceData
	{
		/// <summary>
		/// The comma operator
		/// It is needed due to convert tests in Project 
		/// Technical software guideline V5.0 p 865
		/// </summary>
		private const string commaOperator = ",";
	    /// <summary>
	    /// Element names of the XML trace format written by Write; computerName is instead the
	    /// header label used by the text, CSV and ASCII writers.
	    /// </summary>
	    private const string COMMENT = "Comment";
	    private const string computerName = "ComputerName  :";
	    private const string CONFIG_DESCRIPTION = "ConfigDescription";
	    private const string ID = "id";
	    private const string PARAMETER_DEVICENAME = "ParameterDeviceName";
	    private const string PARAMETER_PATH = "ParameterPath";
	    private const string TRACE_NAME = "Name";
	    private const string TRACE = "Trace";
	    private const string PARAMETERS_SETTINGS_DEVICENAMES = "ParametersSettingsDeviceNames";
	    private const string PARAMETERS_SETTINGS_PATH = "ParametersSettingsPath";
	    private const string PARAMETERS_SETTINGS_VALUES = "ParametersSettingsValues";
	    private const string SCOPE_TRACES = "ScopeTraces";
	    private const string TRACE_DATAS = "TraceDatas";
	    private const string TRACE_TYPE = "TraceType";
	    private const string UNIT_X_LABEL = "UnitXLabel";
	    private const string UNIT_Y_LABEL = "UnitYLabel";
	    private const string XSINS = "http://www.w3.org/2001/XMLSchema-instance";

	    /// <summary>
	    /// The extension is compared in lower case, so "Data.CSV" reaches the CSV writer; an
	    /// extension outside the five cases, or none at all, writes nothing.
	    /// </summary>
	    public static bool WriteFile(
			string				domainId, 
			string				deviceName, 
			string				usedDevice, 
			List<TraceData>	list, 
			string				fileName)
		{
			switch (Path.GetExtension(fileName).ToLower())
			{
				case ".ps3trace":
					WriteCustomTraceFile(list, fileName);
					break;
				case ".txt":
					WriteTextFile(domainId, deviceName, usedDevice, list, fileName);
					break;
				case ".xls":
					WriteExcelFile(domainId, deviceName, usedDevice, list, fileName);
					break;
				case ".csv":
					WriteCsvFile(domainId, deviceName, usedDevice, list, fileName);
					break;
				case ".ascii":
					WriteAsciiFile(domainId, deviceName, usedDevice, list, fileName);
					break;
			}
			return false;
		}

        /// <summary>
        /// An existing file is overwritten. The root ScopeTraces element wraps one TraceDatas
        /// element per exported trace, written by Write, and disposing the writers flushes the
        /// document to disk.
        /// </summary>
        private static void WriteCustomTraceFile(IEnumerable<TraceData> list, string fileName)
	    {
	        var settings = new XmlWriterSettings();
	        settings.Encoding = Encoding.UTF8;
	        settings.Indent = true;
	        settings.OmitXmlDeclaration = false;
	        using (var streamWriter = new StreamWriter(fileName, false))
	        {
	            using (XmlWriter xmlWriter = XmlWriter.Create(streamWriter, settings))
	            {
	                xmlWriter.WriteStartElement(SCOPE_TRACES);
	                Write(xmlWriter, list);
	                xmlWriter.WriteEndElement();
	                xmlWriter.Close();
	            }
	        }
	    }

	    /// <summary>
	    /// Each field becomes its own child element that holds its text in a value attribute. The
	    /// elements follow a fixed order from ParameterDeviceName to UnitYLabel, under a TraceDatas
	    /// element that carries the trace id.
	    /// </summary>
	    private static void Write(XmlWriter writer, IEnumerable<TraceData> list)
        {
            foreach (var traceData in list)
            {
                // Free traces and traces without points leave no element at all in the file.
                if (traceData.Type == TraceType.Free)
                {
                    continue;
                }
                if (traceData.RealData.Count == 0)
                {
                    continue;
                }
				writer.WriteStartElement(TRACE_DATAS);
                writer.WriteAttributeString(ID, traceData.Id);
				writer.WriteStartElement(PARAMETER_DEVICENAME);
                writer.WriteAttributeString("value", traceData.ParameterDeviceName);
                writer.WriteEndElement();
				writer.WriteStartElement(PARAMETER_PATH);
                writer.WriteAttributeString("value", traceData.ParameterPath);
                writer.WriteEndElement();
				writer.WriteStartElement(TRACE_NAME);
                writer.WriteAttributeString("value", traceData.Name);
                writer.WriteEndElement();
                writer.WriteStartElement(TRACE);
                var builder = new StringBuilder();
                // The points go into one attribute as a count followed by (x;y) pairs in invariant
                // culture, e.g. points (0,1.5) and (0.1,2) give "[2]{(0;1.5),(0.1;2)}". The
                // semicolon keeps x and y apart without clashing with the commas between pairs.
                builder.Append(string.Format("[{0}]", traceData.RealData.Count));
                builder.Append("{");
                foreach (var pair in traceData.RealData)
                {
                    builder.Append(string.Format("({0};{1}),",
						pair.Key.ToString((IFormatProvider)CultureInfo.InvariantCulture),
						pair.Value.ToString((IFormatProvider)CultureInfo.InvariantCulture)));
                }
                // The length is always above 1 here because the count and the opening brace are
                // already in the builder. Since empty traces were skipped, the last character is
                // the comma after the final pair, which this removes.
                if (builder.Length > 1)
                {
                    builder.Remove(builder.Length - 1, 1);
                }
                builder.Append("}");
				writer.WriteAttributeString("value", builder.ToString());
                builder.Length = 0;
                writer.WriteEndElement();
                writer.WriteStartElement(TRACE_TYPE);
                writer.WriteAttributeString("value", traceData.Type.ToString());
                writer.WriteEndElement();
                writer.WriteStartElement(COMMENT);
                writer.WriteAttributeString("value", traceData.Comments);
                writer.WriteEndElement();
                writer.WriteStartElement(CONFIG_DESCRIPTION);
                writer.WriteAttributeString("value", traceData.ConfigDescription);
                writer.WriteEndElement();
				writer.WriteStartElement(PARAMETERS_SETTINGS_VALUES);
                writer.WriteAttributeString("value", traceData.ParametersSettingsValues);
                writer.WriteEndElement();
                writer.WriteStartElement(PARAMETERS_SETTINGS_DEVICENAMES);
                writer.WriteAttributeString("value", traceData.ParametersSettingsDeviceNames);
                writer.WriteEndElement();
                writer.WriteStartElement(PARAMETERS_SETTINGS_PATH);
                writer.WriteAttributeString("value", traceData.ParametersSettingsPaths);
                writer.WriteEndElement();
                writer.WriteStartElement(UNIT_X_LABEL);
                writer.WriteAttributeString("value", traceData.AxisLabelX);
                writer.WriteEndElement();
                writer.WriteStartElement(UNIT_Y_LABEL);
                writer.WriteAttributeString("value", traceData.AxisLabelY);
                writer.WriteEndElement();
				writer.WriteEndElement(); // TraceData
            }
        }

        /// <summary>
        /// Lays out each trace as a block: a numbered parameter line, its comment, and column
        /// headings built from the Export_Time and Export_Value resource formats with the axis
        /// labels. Then follow one x and y per line, separated by spaces.
        /// </summary>
        private static void WriteAsciiFile(
			string				domainId, 
			string				deviceName, 
			string				usedDevice, 
			IEnumerable<TraceData>	list, 
			string				fileName)
		{
			using (TextWriter objWriteText = new StreamWriter(fileName))
			{
				objWriteText.Write(Resources.Export_DeviceName);
				objWriteText.WriteLine(domainId);
				objWriteText.Write(Resources.Export_DateTime + " : ");
				// DateTime.Now is written in the current culture's default format.
				objWriteText.WriteLine(DateTime.Now);
				objWriteText.Write(ExportTraceData.computerName);
				objWriteText.WriteLine(Environment.MachineName);
				objWriteText.WriteLine("    ");
				objWriteText.WriteLine(Resources.Export_TraceData);
				// Numbering counts only the traces actually written: for traces Free, A, empty, B,
				// A becomes Parameter 1 and B Parameter 2.
				int paramIndex = 1;
				foreach (TraceData data in list)
				{
					if (data.Type == TraceType.Free)
					{
						continue;
					}
					if (data.RealData.Count == 0)
					{
						continue;
					}
					// A dashed rule opens each trace block and a second one closes its heading,
					// before the points.
					objWriteText.WriteLine("----------------------------------------");
					objWriteText.Write("Parameter " + paramIndex + " :  ");
					objWriteText.WriteLine(GetParameterName(data));
					objWriteText.Write("Comment:    ");
					objWriteText.WriteLine(data.Comments);
					objWriteText.WriteLine("   ");
					objWriteText.WriteLine(string.Format(Resources.Export_Time, data.AxisLabelX) + "                     " + string.Format(Resources.Export_Value, data.AxisLabelY));
					objWriteText.WriteLine("----------------------------------------");
					foreach (KeyValuePair<double, double> pair in data.RealData)
					{
						// Unlike the XML and CSV writers, the numbers here and in the text files
						// use the current culture.
						objWriteText.Write(pair.Key);
						objWriteText.Write("                              ");
						objWriteText.WriteLine(pair.Value);
					}
					objWriteText.WriteLine("  ");
					paramIndex++;
				}
				objWriteText.Close();
			}
		}

		/// <summary>
		/// Writes two comma-separated columns: header labels with their values, then, per trace, a
		/// parameter row, a comment row, a heading row and one x,y row per point.
		/// </summary>
		private static void WriteCsvFile(
			string				domainId, 
			string				deviceName, 
			string				usedDevice, 
			IEnumerable<TraceData>	list, 
			string				fileName)
		{
			using (TextWriter objWriteText = new StreamWriter(fileName))
			{
				objWriteText.Write(Resources.Export_DeviceName);
				objWriteText.Write(commaOperator);
				objWriteText.WriteLine(domainId);
				objWriteText.Write(Resources.Export_DateTime);
				objWriteText.Write(commaOperator);
				// The timestamp uses the current culture, unlike the point values further down.
				objWriteText.WriteLine(DateTime.Now);
				objWriteText.Write(ExportTraceData.computerName);
				objWriteText.Write(commaOperator);
				objWriteText.WriteLine(Environment.MachineName);
				objWriteText.WriteLine("    ");
				objWriteText.WriteLine(Resources.Export_TraceData);
				int paramIndex = 1;
				foreach (TraceData data in list)
				{
					if (data.Type == TraceType.Free)
					{
						continue;
					}
					if (data.RealData.Count == 0)
					{
						continue;
					}
					objWriteText.Write("Parameter " + paramIndex + " :  ");
					objWriteText.Write(commaOperator);
					objWriteText.WriteLine(GetParameterName(data));
					// The comment written below is wrapped in double quotes, so commas inside it
					// stay in one CSV cell.
					objWriteText.Write("Comment:    ");
					objWriteText.Write(commaOperator);
					// It is mandatory to add empty string because of 
					// Project Technical Software Guideline V5.0 page 865
					objWriteText.WriteLine("\"" + data.Comments + "\"");
					objWriteText.WriteLine(string.Format(Resources.Export_Time, data.AxisLabelX) + 
						commaOperator + string.Format(Resources.Export_Value, data.AxisLabelY));
					foreach (KeyValuePair<double, double> pair in data.RealData)
					{
						objWriteText.Write(pair.Key.ToString((IFormatProvider)CultureInfo.InvariantCulture));
						objWriteText.Write(commaOperator);
						// Invariant culture keeps '.' as the decimal separator, so values do not
						// split into extra CSV columns.
						objWriteText.WriteLine(pair.Value.ToString((IFormatProvider)CultureInfo.InvariantCulture));
					}
					objWriteText.WriteLine("  ");
					paramIndex++;
				}
				objWriteText.Close();
			}
		}

		/// <summary>
		/// Builds a single sheet named Trace Data with fixed rows: device in row 1, time in 3,
		/// computer in 4 and title in 6. Then, per trace, the parameter goes in row 8, the comment
		/// in 9, the headings in 10 and the points from row 11 down.
		/// </summary>
		private static void WriteExcelFile(
			string				domainId, 
			string				deviceName, 
			string				usedDevice, 
			IEnumerable<TraceData>	list, 
			string				fileName)
		{
			using (ExcelEngine engine = new ExcelEngine())
			{
				IApplication application = engine.Excel;
				IWorkbook workbook = application.Workbooks.Create(1);
				IWorksheet worksheet = workbook.Worksheets[0];
				worksheet.Name = "Trace Data";
				worksheet.Range[1, 1].Text = Resources.Export_XL_DeviceName;
				worksheet.Range[1, 2].Text = domainId;
				worksheet.Range[3, 1].Text = Resources.Export_DateTime;
				worksheet.Range[3, 2].Text = DateTime.Now.ToString();
				worksheet.Range[4, 1].Text = Resources.Export_XL_ComputerName;
				worksheet.Range[4, 2].Text = Environment.MachineName;
				// Rows 2 and 5 stay empty as spacers.
				worksheet.Range[6, 1].Text = Resources.Export_TraceData;
				// Each trace takes a pair of columns (xColumn for x, yColumn for y), and the next trace
				// starts three columns to the right, which leaves one blank column between traces.
				int xColumn = 1;
				int yColumn = 2;
				int traceCount = 1;
				foreach (TraceData data in list)
				{
					if (data.Type == TraceType.Free)
					{
						continue;
					}
					if (data.RealData.Count == 0)
					{
						continue;
					}
					worksheet.Range[8, xColumn].Text = Resources.Export_XL_Parameter;
					worksheet.Range[8, yColumn].Text = GetParameterName(data);
					worksheet.Range[9, xColumn].Text = Resources.Export_XL_Comment;
					worksheet.Range[9, yColumn].Text = data.Comments;
					worksheet.Range[10, xColumn].Text = string.Format(Resources.Export_Time, data.AxisLabelX);
					// An empty y label switches to the Export_Value1 resource format instead of
					// Export_Value.
					worksheet.Range[10, yColumn].Text = string.IsNullOrEmpty(data.AxisLabelY) ? 
						string.Format(Resources.Export_Value1, data.AxisLabelY) :
						string.Format(Resources.Export_Value, data.AxisLabelY);
					// Every trace restarts at row 11, so traces stand side by side and may differ
					// in length.
					int row = 11;
					traceCount++;
					foreach (KeyValuePair<double, double> pair in data.RealData)
					{
						// Cells are set through Text with the current-culture string of each
						// number, so the sheet holds the points as text.
						worksheet.Range[row, xColumn].Text = pair.Key.ToString();
						worksheet.Range[row, yColumn].Text = pair.Value.ToString();
						row++;
					}
					// With a step of 3, the first kept trace fills columns 1-2, the second 4-5 and
					// the third 7-8; skipped traces take no columns.
					xColumn += 3;
					yColumn += 3;
				}
				worksheet.Range[1, 1].AutofitColumns();
				worksheet.Range[20, 30].AutofitColumns();
				// The workbook is saved under the given name and closed before the ExcelEngine is
				// disposed at the end of the using block.
				workbook.SaveAs(fileName);
				workbook.Close();
			}
		}

		/// <summary>
		/// Same layout as WriteAsciiFile, except that the column heading is written as literal Time
		/// (x label) and Value (y label) text instead of through resource formats.
		/// </summary>
		private static void WriteTextFile(
			string				domainId, 
			string				deviceName, 
			string				usedDevice, 
			IEnumerable<TraceData>	list, 
			string				fileName)
		{
			using (TextWriter objWriteText = new StreamWriter(fileName))
			{
				objWriteText.Write(Resources.Export_DeviceName);
				objWriteText.WriteLine(domainId);
				objWriteText.Write(Resources.Export_DateTime + " : ");
				objWriteText.WriteLine(DateTime.Now);
				objWriteText.Write(ExportTraceData.computerName);
				objWriteText.WriteLine(Environment.MachineName);
				objWriteText.WriteLine("    ");
				objWriteText.WriteLine(Resources.Export_TraceData);
				int paramIndex = 1;
				foreach (TraceData data in list)
				{
					if (data.Type == TraceType.Free)
					{
						continue;
					}
					if (data.RealData.Count == 0)
					{
						continue;
					}
					objWriteText.WriteLine("----------------------------------------");
					objWriteText.Write("Parameter " + paramIndex + " :  ");
					objWriteText.WriteLine(GetParameterName(data));
					objWriteText.Write("Comment:    ");
					objWriteText.WriteLine(data.Comments);
					objWriteText.WriteLine("   ");
					objWriteText.WriteLine("Time (" + data.AxisLabelX + ")                     Value (" + data.AxisLabelY + ")");
					objWriteText.WriteLine("----------------------------------------");
					foreach (KeyValuePair<double, double> pair in data.RealData)
					{
						objWriteText.Write(pair.Key);
						objWriteText.Write("                              ");
						objWriteText.WriteLine(pair.Value);
					}
					objWriteText.WriteLine("  ");
					paramIndex++;
				}
				objWriteText.Close();
			}
		}

		/// <summary>
		/// Returns the parameter name or the id of the parameter if no name is available
		/// </summary>
		/// <param name="traceData"></param>
		/// <returns></returns>
		private static string GetParameterName(TraceData traceData)
		{
			var result = string.Empty;

			if (string.IsNullOrEmpty(traceData.Name))
			{
				// With no name, the value Utility._GetIdFromModelParameterPath returns for
				// ParameterPath is used. If that is empty too, ParameterPath itself is returned,
				// so an empty Name and an empty result yield the path as it stands.
				result = Utility._GetIdFromModelParameterPath(traceData.ParameterPath);
				if (string.IsNullOrEmpty(result))
				{
					result = traceData.ParameterPath;
				}
			}
			else
			{
				result = traceData.Name;
			}

			return result;
		}
	}
}
