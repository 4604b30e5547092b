using System;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Globalization;

using SYSATIX.PrintManager.Services;


namespace SYSATIX.PrintManager.Tools
{
    /// <summary>
    /// This class is a standard implementation of SYSATIX.PrintManager.Services.IDataToPrintProvider.
    /// </summary>
    public class DataToPrintProvider : IDataToPrintProvider
    {
#region const and static

        /// <summary>
        /// Each provider result is wrapped in one element of this name, so the returned fragment
        /// holds one such element per printable data that found a provider.
        /// </summary>
        private const string _GetDataToPrintReturnXmlDataToPrintElementName = "DataToPrint";

        protected const string _FunctionNameRegisterProvider = "RegisterProvider";
        protected const string _FunctionNameGetDataToPrint = "GetDataToPrint";
        protected const string _ParameterNameId = "id";
        protected const string _ParameterNameProvider = "provider";

        protected const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";
        protected const string _ErrorMsgNullOrEmptyParameter = "{0}-{1} : null or empty value is not allowed for parameter : \"{2}\".";
        private const string _ErrorMsgPrintableDataIdNotValid = "{0}-{1} : this id for a data to print is not valid : \"{2}\"";

#endregion   // const and static

#region member data

        /// <summary>
        /// Only the starting capacity of the StringBuilder; the builder grows past it as needed, so
        /// a small value costs reallocation, not lost data.
        /// </summary>
        private int datasToPrintBufferDefaultLength = 1024;
        private readonly Dictionary<string, GetDataToPrintFunction> datasToPrintProviders = new Dictionary<string, GetDataToPrintFunction>();

#endregion   // member data

#region properties

        /// <summary>
        /// Gets or sets the initial length for buffer that returns datas to print.
        /// </summary>
        public int DatasToPrintBufferDefaultLength
        {
            get
            {
                return datasToPrintBufferDefaultLength;
            }
            set
            {
                datasToPrintBufferDefaultLength = value;
            }
        }

#endregion   // properties

#region function declaration

        /// <summary>
        /// This method must return a string that represents data to be printed as an xml string.
        /// If an error occurs, then the method must return null.
        /// </summary>
        /// <param name="title">The title of the printable data.</param>
        /// <param name="dataSourceId">The id of the source of data related to the printable data.</param>
        /// <param name="representationId">The representation id of the printable data (for example: e-learning, teacher referent guide, ...)</param>
        /// <param name="filterSettings">The filter settings of the printable data.</param>
        /// <returns>An xml string representing the data to print or null if there was an error.</returns>
        public delegate string GetDataToPrintFunction(string title, string dataSourceId, string representationId, Dictionary<string, string> filterSettings);

#endregion   // function declaration

#region manage providers

        /// <summary>
        /// Registers a provider function for a specific data id.
        /// </summary>
        /// <param name="id">The id of the provider. This id is not the id of a printable data. It corresponds to the provider id (providerId attribute declared when calling the method DataToPrintService.GetDatasToPrint).</param>
        /// <param name="provider">The provider function</param>
        public void RegisterProvider(string id, GetDataToPrintFunction provider)
        {
            Debug.Assert(!string.IsNullOrEmpty(id), string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullOrEmptyParameter, GetType().FullName, _FunctionNameRegisterProvider, _ParameterNameId));
            Debug.Assert(provider != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameRegisterProvider, _ParameterNameProvider));

            // Registering an id twice keeps only the last provider; an earlier registration is
            // replaced, not rejected.
            bool idAlreadyExists = datasToPrintProviders.ContainsKey(id);
            if (idAlreadyExists)
            {
                datasToPrintProviders[id] = provider;
            }
            else
            {
                datasToPrintProviders.Add(id, provider);
            }
        }

        /// <summary>
        /// Removes a registered provider.
        /// </summary>
        /// <param name="id">The id of the provider to be removed.</param>
        public void UnregisterProvider(string id)
        {
            // Removing an unknown id is a silent no-op.
            bool idExists = datasToPrintProviders.ContainsKey(id);
            if (idExists)
            {
                datasToPrintProviders.Remove(id);
            }
        }

#endregion   // manage providers

#region IDataToPrintProvider Membres

        public string GetDataToPrint(IDictionary<string, PrintableData> dataIds)
        {
            // The XML is written into a StringBuilder, so the result is a .NET string; the Unicode
            // encoding setting does not produce bytes here.
            StringBuilder dataToPrint = new StringBuilder(datasToPrintBufferDefaultLength);
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Encoding = Encoding.Unicode;
            xmlWriterSettings.OmitXmlDeclaration = true;
            // Fragment conformance allows several sibling DataToPrint elements with no single
            // root, and no declaration is written.
            xmlWriterSettings.ConformanceLevel = ConformanceLevel.Fragment;
            XmlWriter datasToPrint = XmlWriter.Create(dataToPrint, xmlWriterSettings);

            String providedDataToPrint;
            GetDataToPrintFunction provider;
            bool hasProvider;
            int dataCount = dataIds.Count;
            // Output order follows the dictionary's enumeration order, not the tree order of the
            // items.
            foreach (PrintableData printableData in dataIds.Values)
            {
                // Lookup is by ProviderId, which PrintableData sets to its own Id when no provider
                // id was given.
                hasProvider = datasToPrintProviders.TryGetValue(printableData.ProviderId, out provider);
                if (hasProvider)
                {
                    providedDataToPrint = provider(printableData.Title, printableData.DataSourceId, printableData.RepresentationId, printableData.GetFiltersForPrint());

                    datasToPrint.WriteStartElement(_GetDataToPrintReturnXmlDataToPrintElementName);
                    // Provider output is inserted verbatim, unescaped and unchecked, so a provider
                    // must return well-formed XML or the whole fragment becomes malformed.
                    datasToPrint.WriteRaw(providedDataToPrint);
                    datasToPrint.WriteEndElement();
                }
                else
                {
                  // Items without a registered provider are skipped and leave no element in the
                  // result; only debug builds report them.
                  Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgPrintableDataIdNotValid, GetType().FullName, _FunctionNameGetDataToPrint, printableData.Id));
                }
            }

            datasToPrint.Flush();
            // Closing flushes the writer's pending end tags into the builder; reading the builder
            // before this can yield truncated XML.
            datasToPrint.Close();

            return dataToPrint.ToString();
        }


        public string GetDataToPrintTitle(string titleId)
        {
            // null returned such method has no meaning
            return null;
        }
#endregion
    }
}
