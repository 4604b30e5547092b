using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Globalization;

namespace SYSATIX.PrintManager.Services
{
    /// <summary>
    /// The DatasToPrintManager is a class that manage datas to print.
    /// </summary>
    public class DataToPrintManager
    {
#region const and static

        protected const string _FunctionNameDataToPrintManager = "DataToPrintManager";
        protected const string _FunctionNameAddDataToPrintId = "AddDataToPrintId";
        protected const string _FunctionNameRemoveDataToPrintId = "RemoveDataToPrintId";
        protected const string _ParameterNameMyDataToPrintProvider = "myDataToPrintProvider";

        protected const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";
        protected const string _ErrorMsgDataToPrintIdAlreadyRegistered = "{0}-{1} : this printable data id is already registered : \"{2}\".";
        protected const string _ErrorMsgDataToPrintIdNotRegistered = "{0}-{1} : this printable data id is already registered : \"{2}\".";

#endregion   // const and static

#region member data

        /// <summary>
        /// Contains the list of all printable data id in the order they were added.
        /// </summary>
        private readonly Dictionary<string, PrintableData> dataIds = new Dictionary<string, PrintableData>();
        
        /// <summary>
        /// Set once in the constructor; every getter below calls through it, so a null provider
        /// surfaces only when data is first requested.
        /// </summary>
        private readonly IDataToPrintProvider dataToPrintProvider = null;

#endregion   // member data

#region constructor

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="myDataToPrintProvider">The implementation to be used to provided data to be printed.</param>
        public DataToPrintManager(IDataToPrintProvider myDataToPrintProvider)
        {
            Debug.Assert(myDataToPrintProvider != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameDataToPrintManager, _ParameterNameMyDataToPrintProvider));
            
            dataToPrintProvider = myDataToPrintProvider;
        }

#endregion //constructor

#region id management

        /// <summary>
        /// Adds a printable data to the list.
        /// </summary>
        /// <param name="printableData">The printable data to be added.</param>
        public void AddDataToPrintId(PrintableData printableData)
        {
            // Keyed by element Id, so two PrintableData objects sharing an Id cannot both be
            // selected for printing; the second is ignored.
            bool idAlreadyExists = dataIds.ContainsKey(printableData.Id);
            if (!idAlreadyExists)
            {
                dataIds.Add(printableData.Id, printableData);
            }
            else
            {
                // Id already registered
                Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgDataToPrintIdAlreadyRegistered, GetType().FullName, _FunctionNameAddDataToPrintId, printableData.Id));
            }
        }

        /// <summary>
        /// Remove a printable data from the list.
        /// </summary>
        /// <param name="dataId">The id of the printable data to be removed.</param>
        public void RemoveDataToPrintId(String dataId)
        {
            // Removing an id that is absent does nothing beyond a debug-build failure message.
            bool idExists = dataIds.ContainsKey(dataId);
            if (idExists)
            {
                dataIds.Remove(dataId);
            }
            else
            {
                // Id not registered
                Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgDataToPrintIdNotRegistered, GetType().FullName, _FunctionNameRemoveDataToPrintId, dataId));            
            }
        }

        /// <summary>
        /// Clears the printable data list.
        /// </summary>
        public void ClearDataToPrintIdList()
        {
            dataIds.Clear();
        }

#endregion   // id management

#region getter methods

        /// <summary>
        /// Gets informations about all printable data registered in the manager.
        /// Informations are returned as an xml string with underlying encoding set to Encoding.Unicode.
        /// </summary>
        /// <returns>An xml string containing infos about all printable datas.</returns>
        public string GetDatasToPrint()
        {
            string dataToPrint = string.Empty;
            
            int dataCount = dataIds.Count;
            // With nothing selected the provider is never called and the result is an empty string
            // rather than an empty XML fragment.
            if (dataCount != 0)
            {
                // gets the string from the provider
                dataToPrint = dataToPrintProvider.GetDataToPrint(dataIds);
            }
            
            return dataToPrint;
        }

        /// <summary>
        /// Gets the title matching a title id from the provider.
        /// </summary>
        /// <param name="titleId">The id of the title.</param>
        /// <returns>The title returned by the provider.</returns>
        public string GetDataToPrintTitle(string titleId)
        {
            return dataToPrintProvider.GetDataToPrintTitle(titleId);
        }

#endregion   // getter methods
    }
}
