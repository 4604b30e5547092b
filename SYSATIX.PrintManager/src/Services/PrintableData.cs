using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace SYSATIX.PrintManager.Services
{
    /// <summary>
    /// A PrintableData object is a PrintableDataElement element that corresponds to a leaf of the printable set.
    /// A printable data is managed by the DatasToPrintManager.
    /// </summary>
    public class PrintableData : PrintableDataElement
    {
#region const and static

        protected const string _FunctionNamePrintableData = "PrintableData";
        protected const string _ParameterNameMyDataToPrintManager = "myDataToPrintManager";

#endregion   // const and static

#region member data

        private readonly DataToPrintManager dataToPrintManager = null;
        private readonly string providerId = null;
        private readonly string dataSourceId = null;
        private readonly string representationId = null;
        private List<FilterDataSet> filterDataSet = null;

#endregion   // member data

#region constructors

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="myId">The id of the printable data.</param>
        /// <param name="myProviderId">The id of the provider. (If null is given it is automatically set to myId).</param>
        /// <param name="myTitleId">The id of the title resource string.</param>
        /// <param name="myDataSourceId">The id of the source of data (for example: a web page id like loCoursIdentifiant)</param>
        /// <param name="myRepresentationId">The id of a physical representation (example: e-learning content).</param>
        /// <param name="myOwner">the owner of this node.</param>
        /// <param name="myDataToPrintManager">The DataToPrintManager instance in which this class sends or removes id infos.</param>
        public PrintableData(string myId, string myProviderId, string myTitleId, string myDataSourceId, string myRepresentationId, PrintableDataSet myOwner, DataToPrintManager myDataToPrintManager)
            : base(myId, myTitleId, myOwner)
        {
            Debug.Assert(myDataToPrintManager != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNamePrintableData, _ParameterNameMyDataToPrintManager));

            dataToPrintManager = myDataToPrintManager;
            providerId = myProviderId;
            dataSourceId = myDataSourceId;
            representationId = myRepresentationId;
            // An empty provider id is treated like null, so the element's own Id becomes the key
            // used to find its provider.
            if (string.IsNullOrEmpty(myProviderId))
            {
                providerId = myId;
            }
        }

#endregion   // constructors

#region selected state management

        /// <summary>
        /// Keeps the manager's selection in step with this leaf: each selection change adds or
        /// removes exactly this Id.
        /// </summary>
        protected override void ReactToSelectedStateChange(PrintableDataElement changeSourceElement)
        {
            if (IsSelected)
            {
                dataToPrintManager.AddDataToPrintId(this);
            }
            else
            {
                // Deselecting removes by Id, so the manager entry goes away even if a different
                // object with the same Id had been added.
                dataToPrintManager.RemoveDataToPrintId(Id);
            }
        }
#endregion   // selected state management

#region public properties

        /// <summary>
        /// Gets the id of the provider.
        /// </summary>
        public string ProviderId
        {
            get
            {
                return providerId;
            }
        }

        /// <summary>
        /// Gets the id of the source of data (for example : a web page id like "loCoursIdentifier").
        /// </summary>
        public string DataSourceId
        {
            get
            {
                return dataSourceId;
            }
        }

        /// <summary>
        /// Gets the id of the physical representation of the data (example : e-learning).
        /// </summary>
        public string RepresentationId
        {
            get
            {
                return representationId;
            }
        }
        #endregion   // public properties

#region filters management

        /// <summary>
        /// Adds a filter to the data of this printable data object.
        /// </summary>
        /// <param name="filterData">The filter to be added.</param>
        public void AddFilterDataset(FilterDataSet filterData)
        {
            if (filterDataSet == null)
            {
                // The list is created lazily, so an element with no filters stores none.
                filterDataSet = new List<FilterDataSet>();
            }
            
            filterDataSet.Add(filterData);
        }

        /// <summary>
        /// Gets the filters as a dictionary for the print service.
        /// </summary>
        /// <returns>A dictionary containing the filters of this printable data, empty if no filter exists.</returns>
        public Dictionary<string, string> GetFiltersForPrint()
        {
            // A new dictionary is built on every call; callers may change it without affecting the
            // stored filters.
            Dictionary<string, string> resultList = new Dictionary<string, string>();
            if (filterDataSet != null)
            {
                foreach (FilterDataSet filter in filterDataSet)
                {
                    // doublons are overriden
                    resultList[filter.FilterAttribute] = filter.FilterValue;
                }
            }

            return resultList;
        }

#endregion   // filters management


    }
}
