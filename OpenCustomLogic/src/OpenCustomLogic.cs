/*
 * Lets the user pick a custom logic file and hand it to the custom logic panel. BeforeRun first
 * activates the custom logic tab on the controller view. ExecuteFunction then finds the system
 * device and shows an open-file dialog that starts in a Configurations folder under the bin
 * folder. It passes a chosen .rtf or .lf path to the panel's OpenFile property and shows an error
 * box for other extensions. Any exception makes the run return false.
 */
using System;
using RENLAVO.SysDev.Device;
using CommonTools.IO;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using System.IO;

namespace OpenCustomLogic
{
    class OpenCustomLogic : FunctionService
    {
        private const string _ServiceId = "OpenCustomLogic";        
        const string _functionalModelId = "OpenCustomLogic";
        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        private readonly IDeviceBrick deviceBrick;
        private bool m_bResult;
        private IFilesManager filesManager;
        

        public OpenCustomLogic(IArchitectureElement serviceOwner) : base(_functionalModelId, _ServiceId, serviceOwner)
        {
            // An owner that does not implement IDeviceBrick throws InvalidCastException here.
            deviceBrick = (IDeviceBrick)serviceOwner;
            functionModelId = _functionalModelId;
            filesManager = new FilesManager("TeSysT");            
        }

        public override bool BeforeRun(params object[] arguments)
        {
            m_bResult     = true;
            deviceBrick.Kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.ActivateTab", "DEV#CONTROLLER", "CustomLogicTabPage");
            return m_bResult;
        }

        protected override bool ExecuteFunction()
        {
            m_bResult = true;
            try
            {
                SystemDeviceBrick systemDevice = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                // This is plain string concatenation, so the result is a subfolder only if
                // BinFolderAbsolutePath ends with a separator.
                string configurationsFolder = (filesManager.BinFolderAbsolutePath.ToString() + "Configurations");
                
                object[] fileDialogResult = ((DeviceBrick)systemDevice).FunctionManager.DisplayFileDialogBox(new FileDialogSettings("OpenFileDialog", configurationsFolder,
                    string.Empty, "Rtf files (*.rtf)|*.rtf|Logic files (*.lf)|*.lf|All files|*.*", false)); // second argument for default folder
                string fileExtension=null;
                // Slot 0 holds the dialog result as an int and slot 1 holds the settings with the
                // selected file. A null result or a cancel skips everything, and the run still
                // returns true.
                if (fileDialogResult != null && (int)fileDialogResult[0] == (int)DialogBoxResult.YesOrOK)
                {
                       string fullFilePath = ((FileDialogSettings)fileDialogResult[1]).SelectedFile;
                       fileExtension = Path.GetExtension(fullFilePath);
                       
                       // Path.GetExtension keeps the dot and the comparison is case-sensitive, so
                       // "logic.LF" gets the error box.
                       if ((fileExtension == ".rtf") || (fileExtension == ".lf"))
                       {                                                       
                          ((DeviceBrick)systemDevice).guiManager.SetFunctionalProperty("CustomLogicPanel","OpenFile",fullFilePath);
                       }
                       else
                       {
                           System.Windows.Forms.MessageBox.Show("Please select a valid custom logic file with *.rtf and *.lf extensions", "Open Custom Logic File", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                       }
                }
            }
            catch (Exception)
            {
                m_bResult = false;
            }
            return m_bResult;            
        }
    }
}
