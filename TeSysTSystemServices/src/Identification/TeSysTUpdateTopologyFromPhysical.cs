/*
 * Refreshes the topology parameter model with identification data read from the connected device.
 * UpdateTopologyData first picks the Temp or the Current configurations according to
 * IsTopologyMatch, and stores that choice in the path fields the read methods use. Each read
 * method opens its own connection, reads one block of identification values, disconnects and
 * writes the values as attributes. The controller and expansion reads run in that order because
 * together they build the device picture's file name. That name is written to the identification
 * panel attribute when the file exists.
 */
using System;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;

using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;

using TeSysTUtilities;
using System.Collections;
using System.IO;

namespace TeSysTSystemServices.Identification
{
    [DefaultServiceAttribute(true)]
    internal class TeSysTUpdateTopologyFromPhysical : UpdateTopologyFromPhysical
    {
        private const string PATH_TMP_CONTROLLER_IDENTIFICATION =
         "MDL#Topology" +
         "|CFG#CONTROLLER_Temp" +
         "|PRM#CONTROLLER_Identification" +
         "|";

        private const string PATH_CURRENT_CONTROLLER_IDENTIFICATION =
            "MDL#Topology" +
            "|CFG#CONTROLLER_Current" +
            "|PRM#CONTROLLER_Identification" +
            "|";

        private const string ATTRIBUTE_CONTROLLER_REFERENCE =
            "ATB#CONTROLLER_CommercialReference";

        private const string ATTRIBUTE_CONTROLLER_VERSION =
            "ATB#CONTROLLER_FirmwareVersion";

        /// <summary>
        /// Network, application and expand identification all live under this same
        /// DEVICE_INFORMATION parameter and differ only in their attribute names.
        /// </summary>
        private const string PATH_TMP_NETWORK_IDENTIFICATION =
         "MDL#Topology" +
         "|CFG#DEVICE_INFORMATION_Temp" +
         "|PRM#DEVICE_INFORMATION_Identification" +
         "|";

        private const string PATH_CURRENT_NETWORK_IDENTIFICATION =
            "MDL#Topology" +
            "|CFG#DEVICE_INFORMATION_Current" +
            "|PRM#DEVICE_INFORMATION_Identification" +
            "|";

        private const string ATTRIBUTE_NETWORK_VERSION =
            "ATB#DEVICE_INFORMATION_Network";

        private const string PATH_TMP_APPLICATION_IDENTIFICATION =
         "MDL#Topology" +
         "|CFG#DEVICE_INFORMATION_Temp" +
         "|PRM#DEVICE_INFORMATION_Identification" +
         "|";

        private const string PATH_CURRENT_APPLICATION_IDENTIFICATION =
            "MDL#Topology" +
            "|CFG#DEVICE_INFORMATION_Current" +
            "|PRM#DEVICE_INFORMATION_Identification" +
            "|";

        private const string ATTRIBUTE_APPLICATION_VERSION =
            "ATB#DEVICE_INFORMATION_Application";

        private const string PATH_TMP_EXPAND_IDENTIFICATION =
        "MDL#Topology" +
        "|CFG#DEVICE_INFORMATION_Temp" +
        "|PRM#DEVICE_INFORMATION_Identification" +
        "|";

        private const string PATH_CURRENT_EXPAND_IDENTIFICATION =
            "MDL#Topology" +
            "|CFG#DEVICE_INFORMATION_Current" +
            "|PRM#DEVICE_INFORMATION_Identification" +
            "|";

        private const string ATTRIBUTE_EXPAND_VERSION =
            "ATB#DEVICE_INFORMATION_Expand";

        private const string PATH_TMP_EXPANSION_IDENTIFICATION =
         "MDL#Topology" +
         "|CFG#EXPANSION_Temp" +
         "|PRM#EXPANSION_Identification" +
         "|";

        private const string PATH_CURRENT_EXPANSION_IDENTIFICATION =
            "MDL#Topology" +
            "|CFG#EXPANSION_Current" +
            "|PRM#EXPANSION_Identification" +
            "|";

        private const string ATTRIBUTE_EXPANSION_REFERENCE =
            "ATB#EXPANSION_CommercialReference";

        private const string ATTRIBUTE_EXPANSION_VERSION =
            "ATB#EXPANSION_FirmwareVersion";

        /// <summary>
        /// Relative bitmap path shown on the identification panel; UpdateTopologyData keeps its
        /// directory and replaces its file name with curBitmapFileName.
        /// </summary>
        private const string IDENTIFICATIONPANELIMAGE_PATH_ATTRIBUT_PATH = "MDL#LocalizableDatas|CFG#DeviceView.IdentificationPanel|ATB#identificationPanel.deviceLogo.bitmapPath";

        /// <summary>
        /// Set at the start of every UpdateTopologyData call to a Temp or Current path. Each path
        /// ends in '|', so an attribute name can be appended directly.
        /// </summary>
        string pathOfController = "";

        string pathOfNetwork = "";

        string pathOfApplication = "";

        string pathOfExpand = "";

        string pathOfExpansion = "";
        /// <summary>
        /// Built in two steps: the controller read sets a base name, then the expansion read
        /// appends a suffix and the .png extension, for example "LTMRCO" then "LTMRCO+LTMEV40.png".
        /// </summary>
        private string curBitmapFileName = "";

        #region UpdateTopologyFromPhysical Members

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="serviceOwner">serviceOwner</param>
        public TeSysTUpdateTopologyFromPhysical(IDeviceBrick serviceOwner)
            : base("UpdateTopologyFromPhysical", serviceOwner)
        {
        }

        /// <summary>
        /// Returns true whether or not any device read succeeded; reads whose connection fails
        /// write blank values in place of data.
        /// </summary>
        public override bool UpdateTopologyData(object[] updateTopoArguments)
        {
            // With no topology match the data goes to the Temp configurations; with a match it
            // goes to the Current ones.
            if (!IsTopologyMatch)
            {
                pathOfController = PATH_TMP_CONTROLLER_IDENTIFICATION;
                pathOfExpansion = PATH_TMP_EXPANSION_IDENTIFICATION;
                pathOfNetwork = PATH_TMP_NETWORK_IDENTIFICATION;
                pathOfApplication = PATH_TMP_APPLICATION_IDENTIFICATION;
                pathOfExpand = PATH_TMP_EXPAND_IDENTIFICATION;
            }
            else
            {
                pathOfController = PATH_CURRENT_CONTROLLER_IDENTIFICATION;
                pathOfExpansion = PATH_CURRENT_EXPANSION_IDENTIFICATION;
                pathOfNetwork = PATH_CURRENT_NETWORK_IDENTIFICATION;
                pathOfApplication = PATH_CURRENT_APPLICATION_IDENTIFICATION;
                pathOfExpand = PATH_CURRENT_EXPAND_IDENTIFICATION;
            }

            //Read and update request ralated-identification 
            ReadAndUpdateControllerInfo();
            // Must follow the controller read, since it appends to the base name that read chose.
            ReadAndUpdateExpansionInfo();
            ReadAndUpdateNetworkInfo();
            ReadAndUpdateApplicationInfo();
            ReadAndUpdateExpandInfo();
            // The picture update runs only when IsPS3FDT() returns false.
            if (!systemDevice.IsPS3FDT())
            {
                // Update the implementation picture if exits
                IAttribute imageAttribut = systemDevice.ExtraDataParametersManager.GetAttribute(IDENTIFICATIONPANELIMAGE_PATH_ATTRIBUT_PATH);
                // Keeps the directory of the current picture path and swaps in the new file name:
                // "Images\old.png" with "LTMRCO+NO_Expansion.png" gives
                // "Images\LTMRCO+NO_Expansion.png".
                string curBitmapPathNamePath = Path.GetDirectoryName(imageAttribut.AsString()) + "\\" + curBitmapFileName;
                // Existence is checked under the kernel's bin path, but the attribute keeps the
                // relative path; a missing picture leaves the previous one in place.
                if (File.Exists(systemDevice.Kernel.GetFullAbsoluteBinPath("") + "\\" + curBitmapPathNamePath))
                {
                    imageAttribut.ChangeFrom(this, curBitmapPathNamePath);
                }
            }

            return true;
        }

        /// <summary>
        /// The reference is matched by substring in a fixed order, and the first match picks the
        /// base name: a reference containing "MFM" gives "LTMRMB". An empty reference, from a
        /// failed connection, is stored as "empty" and leaves the base name unchanged.
        /// </summary>
        private void ReadAndUpdateControllerInfo()
        {
            string controllerReference = "";

            string controllerVersion = "";
            IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            // The factory result may be null, and the read happens only after a successful
            // connection. In the returned list, index 0 is the reference and index 1 the version.
            if (readWriteUtils != null && readWriteUtils.ConnectToDevice())
            {
                ArrayList readData = readWriteUtils.ReadControllerInfo();
                // Closed right after the read and before the values are used, so each method holds
                // the connection only for its own read.
                readWriteUtils.DisconnectFromDevice();
                controllerReference = readData[0].ToString();
                controllerVersion = readData[1].ToString();
            }

            if (controllerReference == "")
            {
                controllerReference = "empty";
            }
            else if (controllerReference.Contains("CBD") || controllerReference.Contains("CFM"))
            {
                curBitmapFileName = "LTMRCO";
            }
            else if (controllerReference.Contains("MBD") || controllerReference.Contains("MFM"))
            {
                curBitmapFileName = "LTMRMB";
            }
            else if (controllerReference.Contains("PBD") || controllerReference.Contains("PFM"))
            {
                curBitmapFileName = "LTMRPB";
            }
            else if (controllerReference.Contains("DBD") || controllerReference.Contains("DFM"))
            {
                curBitmapFileName = "LTMRDN";
            }
            else if (controllerReference.Contains("EBD") || controllerReference.Contains("EFM"))
            {
                curBitmapFileName = "LTMRET";
            }

            parametersManager.GetAttribute(pathOfController + ATTRIBUTE_CONTROLLER_REFERENCE).ChangeFrom(this, controllerReference);
            parametersManager.GetAttribute(pathOfController + ATTRIBUTE_CONTROLLER_VERSION).ChangeFrom(this, controllerVersion);
        }

        /// <summary>
        /// Only the exact reference "empty" selects the no-expansion picture suffix; any other
        /// value selects the LTMEV40 suffix. Both reference and version are then stored.
        /// </summary>
        private void ReadAndUpdateExpansionInfo()
        {
            string expansionReference = "";

            string expansionVersion = "";
            IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            if (readWriteUtils != null && readWriteUtils.ConnectToDevice())
            {
                ArrayList readData = readWriteUtils.ReadExpansionInfo();
                readWriteUtils.DisconnectFromDevice();
                expansionReference = readData[0].ToString();
                expansionVersion = readData[1].ToString();
            }

            if (expansionReference == "empty")
            {
                curBitmapFileName += "+NO_Expansion.png";
            }
            else
            {
                curBitmapFileName += "+LTMEV40.png";
            }


            parametersManager.GetAttribute(pathOfExpansion + ATTRIBUTE_EXPANSION_REFERENCE).ChangeFrom(this, expansionReference);
            parametersManager.GetAttribute(pathOfExpansion + ATTRIBUTE_EXPANSION_VERSION).ChangeFrom(this, expansionVersion);
        }

        /// <summary>
        /// Only the version is written; it stays empty when the connection fails.
        /// </summary>
        private void ReadAndUpdateApplicationInfo()
        {
            string applicationReference = "";

            string applicationVersion = "";
            IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            if (readWriteUtils != null && readWriteUtils.ConnectToDevice())
            {
                ArrayList readData = readWriteUtils.ReadApplicationInfo();
                readWriteUtils.DisconnectFromDevice();
                applicationReference = readData[0].ToString();
                applicationVersion = readData[1].ToString();
            }

            if (applicationReference == "")
            {
                applicationReference = "empty";
            }

            parametersManager.GetAttribute(pathOfApplication + ATTRIBUTE_APPLICATION_VERSION).ChangeFrom(this, applicationVersion);
        }

        /// <summary>
        /// Only the version is written under the shared DEVICE_INFORMATION path; it stays empty
        /// when the connection fails.
        /// </summary>
        private void ReadAndUpdateExpandInfo()
        {
            string expandVersion = "";

            IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            if (readWriteUtils != null && readWriteUtils.ConnectToDevice())
            {
                ArrayList readData = readWriteUtils.ReadExpandInfo();
                readWriteUtils.DisconnectFromDevice();
                string expandReference = readData[0].ToString();
                expandVersion = readData[1].ToString();
            }


            parametersManager.GetAttribute(pathOfExpand + ATTRIBUTE_EXPAND_VERSION).ChangeFrom(this, expandVersion);
        }


        /// <summary>
        /// Only the version is written; it stays empty when the connection fails.
        /// </summary>
        private void ReadAndUpdateNetworkInfo()
        {
            string networkReference = "";

            string networkVersion = "";
            IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            if (readWriteUtils != null && readWriteUtils.ConnectToDevice())
            {
                ArrayList readData = readWriteUtils.ReadNetworkInfo();
                readWriteUtils.DisconnectFromDevice();
                networkReference = readData[0].ToString();
                networkVersion = readData[1].ToString();
            }

            if (networkReference == "")
            {
                networkReference = "empty";
            }

            parametersManager.GetAttribute(pathOfNetwork + ATTRIBUTE_NETWORK_VERSION).ChangeFrom(this, networkVersion);
        }



        #endregion
    }
}
