/*
 * Keeps the setting parameters of one scope type in step with three parallel list attributes of
 * the ParametersSetting parameter in the ExtraDataPM model: device names, paths and values,
 * matched by position. From those lists it builds in-memory lists of resolved SettingParameterInfo
 * objects and their values. Entries the device model cannot resolve are skipped, so in-memory and
 * model positions can differ, and model positions are found again with GetModelIndex. Each of the
 * three string properties sets a flag, and the in-memory lists are rebuilt only once all three
 * flags are set. AddParameter, RemoveParameter, ModifyParameter and SetParameterValue change the
 * model lists and the in-memory lists together.
 */
using System.Collections.Generic;
using System.Diagnostics;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class ScopeParameterSettingsData
    {
        #region Attributes
        private readonly IParametersManagerPort scopeParameter;
        private readonly ScopeType scopeType;

        private ListOfStringsAttribute modelParameterDeviceNamesList;
        private ListOfStringsAttribute modelParamList;
        private ListOfStringsAttribute modelParametersValues;
        private readonly ServiceManager servicesManager;

        /// <summary>
        /// Resolved parameters; the methods below treat each item as a SettingParameterInfo, and
        /// its position matches the value at the same position in parameterValue.
        /// </summary>
        private readonly List<ParameterInfo> parameterList = new List<ParameterInfo>();
        private readonly List<string> parameterValue = new List<string>();

        /// <summary>
        /// Each flag is set by its property setter, or all at once by LoadFromModel, and cleared
        /// after a rebuild; UpdateParameterList rebuilds only when all three are true.
        /// </summary>
        private bool bParameterDeviceNamesList = false;
        private bool bParametersListUpdated = false;
        private bool bParametersValuesUpdated = false;
        #endregion

        #region Constructor
        public ScopeParameterSettingsData(ScopeType scopeType, IParametersManagerPort scopeParameter, ServiceManager servicesManager)
        {
            this.servicesManager = servicesManager;
            this.scopeType = scopeType;
            this.scopeParameter = scopeParameter;

            parameterList = new List<ParameterInfo>();
            parameterValue = new List<string>();

            // Load data from model.
            LoadFromModel();
        }
        #endregion

        #region Properties
        public List<ParameterInfo> ParameterList
        {
            get { return parameterList; }
        }

        /// <summary>
        /// Return the pm value as a string for the settings parameter
        /// </summary>
        /// <param name="parameterInfo"></param>
        /// <returns></returns>
        public string ParameterValue(SettingParameterInfo parameterInfo)
        {
            // search for the parameter in list, to get the selected value
            int index = 0;
            // Scans the whole list and keeps the last match, and the non-short-circuit & evaluates
            // both comparisons. With no match the result is the empty string.
            string resultValue = string.Empty;
            foreach (SettingParameterInfo parameter in parameterList)
            {
                if (parameter.DeviceName.Equals(parameterInfo.DeviceName) &
                    parameter.Path.Equals(parameterInfo.Path))
                {
                    // found
                    resultValue = parameterValue[index];
                }
                index++;
            }
            return resultValue;
        }

        public string ModelParameterDeviceNamesList
        {
            // Returns the attribute's string form; the attribute field stays null when
            // LoadFromModel returned early.
            get { return modelParameterDeviceNamesList.AsString(); }
            set
            {
                // A null or empty value is ignored entirely, with no model change and no flag set.
                // Setting all three properties in any order rebuilds the list on the third call;
                // setting only names and paths leaves the old list in place.
                if (!string.IsNullOrEmpty(value))
                {
                    modelParameterDeviceNamesList.ChangeFromString(this, value);
                    bParameterDeviceNamesList = true;

                    UpdateParameterList();
                }
            }
        }

        /// <summary>
        /// ParameterContainer for Scope
        /// </summary>
        public string ModelParametersList
        {
            get { return modelParamList.AsString(); }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    modelParamList.ChangeFromString(this, value);
                    bParametersListUpdated = true;

                    UpdateParameterList();
                }
            }
        }

        public string ModelParametersValues
        {
            get { return modelParametersValues.AsString(); }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    modelParametersValues.ChangeFromString(this, value);
                    bParametersValuesUpdated = true;

                    UpdateParameterList();
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Loads this instance from the model.
        /// </summary>
        private void LoadFromModel()
        {
            // Without the model or its ScopeConfig configuration, the attribute fields stay null
            // and the lists stay empty.
            IModel slowScopeModel = this.scopeParameter.GetModel("ExtraDataPM");
            if (slowScopeModel == null)
            {
                // Not loaded yet.
                return;
            }

            IConfiguration scopesConfig = slowScopeModel.GetConfiguration("ScopeConfig");

            if (scopesConfig == null)
            {
                return;
            }

            // All three flags are raised so that the UpdateParameterList call below rebuilds at
            // once.
            this.bParameterDeviceNamesList = true;
            this.bParametersListUpdated = true;
            this.bParametersValuesUpdated = true;

            // The configuration is named after the scope type enum value, so ScopeType.SlowScope
            // reads the configuration "SlowScope".
            IConfiguration slowScopeConfiguration = slowScopeModel.GetConfiguration(this.scopeType.ToString());
            IParameter slowScopeSettingsParameter = slowScopeConfiguration.GetParameter("ParametersSetting");

            this.modelParameterDeviceNamesList = (ListOfStringsAttribute)slowScopeSettingsParameter.GetAttribute("ParameterDeviceNamesList");
            this.modelParamList = (ListOfStringsAttribute)slowScopeSettingsParameter.GetAttribute("ParametersList");
            this.modelParametersValues = (ListOfStringsAttribute)slowScopeSettingsParameter.GetAttribute("ParametersValues");

            UpdateParameterList();
        }

        private void UpdateParameterList()
        {
            if (bParameterDeviceNamesList && bParametersListUpdated && bParametersValuesUpdated)
            {
                // The rebuild starts from empty lists, so earlier entries are replaced by what the
                // model lists hold.
                parameterList.Clear();
                parameterValue.Clear();

                IDeviceParameterService deviceParameter = servicesManager.GetService<IDeviceParameterService>();

                string parameterDeviceName;
                string pmPath;
                string pmValue = string.Empty;

                // The loop runs over the device-name list, and the path and value lists are read
                // at the same position j.
                for (int j = 0; j < this.modelParameterDeviceNamesList.Count; j++)
                {
                    parameterDeviceName = this.modelParameterDeviceNamesList.GetItem(j);
                    pmPath = this.modelParamList.GetItem(j);

                    // If reading the value throws, the exception is swallowed and pmValue keeps
                    // the value of the previous entry, or the empty string for the first one.
                    try
                    {
                        //exploit try-catch exceptions to handle null elements
                        pmValue = this.modelParametersValues.GetItem(j);
                    }
                    catch
                    {
                    }                    
                    
                    // Only parameters found in the device model are added, each together with its
                    // value, so both in-memory lists stay aligned; unresolved entries are only
                    // logged.
                    SettingParameterInfo tmp = (SettingParameterInfo)Utility.GetParameterInfoFromDeviceModel<SettingParameterInfo>
                        (deviceParameter.RootDeviceModel, this.scopeType, parameterDeviceName, pmPath);

                    if (tmp != null)
                    {
                        parameterList.Add(tmp);
                        parameterValue.Add(pmValue);
                    }
                    else
                    {
                        Debug.WriteLine("Scope::ParameterSettingsData::UpdateParameterList: parameter: devicename=" + parameterDeviceName + "pmPath=" + pmPath + "not found");
                    }
                }

                // Flags are cleared only after a rebuild, so the next rebuild waits for all three
                // setters again.
                bParameterDeviceNamesList = false;
                bParametersListUpdated = false;
                bParametersValuesUpdated = false;
            }
        }

        /// <summary>
        /// Rebuilds only if all three flags are set; otherwise it does nothing.
        /// </summary>
        public void UpdateParameterSettingsModel()
        {
            UpdateParameterList();
        }

        /// <summary>
        /// Rebuilds the in-memory lists unconditionally with the given scope type. Unlike
        /// UpdateParameterList it ignores the flags and leaves them as they are, and the scopeType
        /// field is not changed.
        /// </summary>
        internal void ReloadParameterList(ScopeType scopeType)
        {
            parameterList.Clear();
            parameterValue.Clear();

            IDeviceParameterService deviceParameter = servicesManager.GetService<IDeviceParameterService>();

            string parameterDeviceName;
            string pmPath;
            string pmValue = string.Empty;

            for (int j = 0; j < this.modelParameterDeviceNamesList.Count; j++)
            {
                parameterDeviceName = this.modelParameterDeviceNamesList.GetItem(j);
                pmPath = this.modelParamList.GetItem(j);

                try
                {
                    //exploit try-catch exceptions to handle null elements
                    pmValue = this.modelParametersValues.GetItem(j);
                }
                catch
                {
                }

                SettingParameterInfo tmp = (SettingParameterInfo)Utility.GetParameterInfoFromDeviceModel<SettingParameterInfo>
                    (deviceParameter.RootDeviceModel, scopeType, parameterDeviceName, pmPath);

                if (tmp != null)
                {
                    parameterList.Add(tmp);
                    parameterValue.Add(pmValue);
                }
                else
                {
                    Debug.WriteLine("Scope::ParameterSettingsData::UpdateParameterList: parameter: devicename=" + parameterDeviceName + "pmPath=" + pmPath + "not found");
                }
            }
        }

        /// <summary>
        /// The index of a device name and path in a model's two parallel lists, or -1.
        /// </summary>
        internal static int GetModelIndex(ListOfStringsAttribute modelParameterDeviceNamesList, ListOfStringsAttribute modelParamList, string deviceName, string path)
        {
            // Both lists must match at the same position: with device names [A, A] and paths [p,
            // q], looking up A and q returns 1.
            for (int j = 0; j < modelParameterDeviceNamesList.Count; j++)
            {
                if (modelParameterDeviceNamesList.GetItem(j) == deviceName && modelParamList.GetItem(j) == path)
                {
                    return j;
                }
            }
            return -1;
        }

        private SettingParameterInfo GetSettingsParameterFromDevice(IDeviceModel iDeviceModel, string pmPath)
        {
            // SlowScope reads the slow scope settings; any other scope type reads the fast scope
            // settings.
            ScopeSettings scopeSettings = (this.scopeType == ScopeType.SlowScope) ? iDeviceModel.SlowScopeSettings : iDeviceModel.FastScopeSettings;
            foreach (SettingParameterInfo tmp in scopeSettings.ConfigurableParameters)
            {
                if (pmPath.Equals(tmp.Path))
                {
                    return tmp;
                }
                else
                {
                    //exploit the recurse call
                    foreach (IDeviceModel dM in iDeviceModel.DeviceModels)
                    {
                        GetSettingsParameterFromDevice(dM, pmPath);                        
                    }
                }
            }

            return null;
        }

        #endregion

        #region Internal Methods
        internal bool AddParameter(SettingParameterInfo parameterInfo)
        {
            // Duplicates are found by device name and path; the whole list is scanned, since the
            // loop has no break.
            bool tmp = false;
            foreach (SettingParameterInfo parameter in parameterList)
            {
                if (parameter.DeviceName.Equals(parameterInfo.DeviceName) & parameter.Path.Equals(parameterInfo.Path))
                {
                    tmp = true;
                } 
            }

            if (!tmp)
            {
                // New entries go to the end of all three model lists and both in-memory lists,
                // with DisplayValue as the stored value; a duplicate changes nothing and returns
                // false.
                this.modelParameterDeviceNamesList.Add(parameterInfo.DeviceName);                
                this.modelParamList.Add(parameterInfo.Path);
                this.modelParametersValues.Add(parameterInfo.DisplayValue);
                Debug.WriteLine("PARAMETER SETTING - Adding Parameter : " + parameterInfo.Parameter.Id + " with Value : " + parameterInfo.DisplayValue);
                parameterList.Add(parameterInfo);
                parameterValue.Add(parameterInfo.DisplayValue);
                return true;
            }
            else return false;
        }

        internal bool RemoveParameter(SettingParameterInfo parameterInfo)
        {
            // first find to which list the parameter belongs
            int index = 0;
            bool result = false;
            // index counts in-memory positions while modelIndex below is looked up separately,
            // because unresolved model entries are not in parameterList.
            foreach (SettingParameterInfo tmp in this.parameterList)
            {
                if (tmp.DeviceName.Equals(parameterInfo.DeviceName) & tmp.Path.Equals(parameterInfo.Path))
                {
                    // The model entry is located by device name and path together.
                    int modelIndex = GetModelIndex(this.modelParameterDeviceNamesList, this.modelParamList, tmp.DeviceName, tmp.Path);
                    // All three model lists lose the entry at the same position, so they stay
                    // parallel.
                    this.modelParameterDeviceNamesList.RemoveAt(modelIndex);
                    this.modelParamList.RemoveAt(modelIndex);
                    this.modelParametersValues.RemoveAt(modelIndex);
                    parameterList.Remove(parameterInfo);
                    parameterValue.RemoveAt(index);
                    result = true;
                    // Leaving the loop right after parameterList is modified matters, because
                    // continuing a foreach over a changed List<T> throws
                    // InvalidOperationException. Without a match the result stays false.
                    break;
                }
                index++;
            }
            return result;
        }

        internal bool ModifyParameter(SettingParameterInfo oldParameterInfo, SettingParameterInfo newParameterInfo)
        {
            int index = 0;
            // Find the parameter remove it and replace it with the new one
            foreach (SettingParameterInfo tmp in parameterList)
            {
                if (tmp.DeviceName.Equals(oldParameterInfo.DeviceName) & tmp.Path.Equals(oldParameterInfo.Path))
                {
                    // found, replace it.
                    int modelIndex = GetModelIndex(this.modelParameterDeviceNamesList, this.modelParamList, tmp.DeviceName, tmp.Path);
                    // When the name and path are unchanged, only the model value is replaced.
                    // Otherwise the old entry is removed and the new one is inserted at the same
                    // position in all three lists, so the order is kept.
                    if (oldParameterInfo.DeviceName == newParameterInfo.DeviceName && oldParameterInfo.Path == newParameterInfo.Path)
                    {
                        this.modelParametersValues.SetItem(modelIndex, newParameterInfo.DisplayValue);
                    }
                    else
                    {
                        this.modelParameterDeviceNamesList.RemoveAt(modelIndex);
                        this.modelParamList.RemoveAt(modelIndex);
                        this.modelParametersValues.RemoveAt(modelIndex);

                        this.modelParameterDeviceNamesList.Insert(modelIndex, newParameterInfo.DeviceName);
                        this.modelParamList.Insert(modelIndex, newParameterInfo.Path);
                        this.modelParametersValues.Insert(modelIndex, newParameterInfo.DisplayValue);
                    }

                    // parameterValue is updated together with the parameter.
                    parameterList[index] = newParameterInfo;
                    parameterValue[index] = newParameterInfo.DisplayValue;
                    // Returns on the first match, leaving the loop after parameterList was
                    // written; without a match nothing changes and the result is false.
                    return true;
                }
                index++;
            }
            return false;
        }

        /// <summary>
        /// Takes the path first, then the device name; both must be non-empty or
        /// ArgumentNullException is thrown. Returns the first matching resolved parameter, or null.
        /// </summary>
        internal SettingParameterInfo GetParameter(string path, string deviceName)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(deviceName))
            {
                throw new System.ArgumentNullException();
            }

            foreach (SettingParameterInfo tmp in this.parameterList)
            {
                if (tmp.Path.Equals(path) && tmp.DeviceName.Equals(deviceName))
                {
                    return tmp;
                }
            }
            return null;
        }

        /// <summary>
        /// Updates the stored value of a parameter that is already listed, identified by device
        /// name and path; an unlisted parameter is ignored without error.
        /// </summary>
        internal void SetParameterValue(SettingParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                throw new System.ArgumentNullException();
            }

            int index = 0;
            foreach (SettingParameterInfo parameter in parameterList)
            {
                if (parameter.DeviceName.Equals(parameterInfo.DeviceName) &
                    parameter.Path.Equals(parameterInfo.Path))
                {
                    // The in-memory value stores UserValue as a string while the model list
                    // receives DisplayValue, so the two can differ.
                    parameterList[index] = parameterInfo;
                    parameterValue[index] = parameterInfo.UserValue.ToString();
                    //We update the model in order to represent changed
                    int modelIndex = GetModelIndex(this.modelParameterDeviceNamesList, this.modelParamList, parameter.DeviceName, parameter.Path);
                    // Removing and inserting at the same model position replaces the value in
                    // place; GetModelIndex uses the listed entry's name and path, which equal
                    // those of parameterInfo because of the match above.
                    this.modelParametersValues.RemoveAt(modelIndex);
                    this.modelParametersValues.Insert(modelIndex, parameterInfo.DisplayValue);
                    return;
                }
                index++;
            }
        }
        #endregion
    }
}
