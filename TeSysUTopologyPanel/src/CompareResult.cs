/*
 * Specializes the library comparison widget: after the base layout is built, it binds to the
 * parameter-manager port whose ID matches, selects the device download data set and filters the
 * displayed rows.
 */
using ParametersManager.Architecture;
using System;
using System.Collections.Generic;
using GUIDeviceLibrary.Compare;
namespace TeSysUTopologyPanel {
    /// <summary>
    /// Comparison result widget, override to change the rendering of display filter data set bottom
    /// </summary>
    public partial class CompareResult : GUIDeviceLibrary.Compare.CompareResult {
        /// <summary>
        /// Constructor
        /// </summary>
        public CompareResult() {
            InitializeComponent();
        }

        /// <summary>
        /// Build layout
        /// </summary>
        public override void BuildLayout(string context) {
            // The base layout is built first so that the data source, selection and filter set
            // below apply on top of it.
            base.BuildLayout(context);
            IParametersManagerPort myParametersManagerPort = null;
            IEnumerable<ParametersManagerBrick> lParametersManagerBricks = kernel.ElementsProvider.GetElements<ParametersManagerBrick>();
            // All bricks are scanned; if several match, the last one wins, and if none match, null
            // is passed on.
            foreach (ParametersManagerBrick element in lParametersManagerBricks)
            {
                if (element.parameterManagerPort.PMId.Equals("TeSysU#DEV#CONTROLUNIT#DeviceModule.CD.ParameterModel"))
                {
                    myParametersManagerPort = element.parameterManagerPort;
                }
            }
            SetDataSourcePM(myParametersManagerPort, "DeviceParameters");
            SelectDisplayedData("ModbusSL_DownloadDevice");
            {
                Dictionary<string, string> filterData;

                // Keeps only entries whose "IsDifferentFromValue" is "True".
                filterData = new Dictionary<string, string>() { 
                    { "IsDifferentFromValue", "True" }
                };
                SetFilterData(filterData);
            }
        }
    }
}
