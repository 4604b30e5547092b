namespace ScopeGUI.Architecture.ScopeModel
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using PM = ParametersManager.Valorizations;
	using ParametersManager.Valorizations;
	using ParametersManager.Valorizations.Model;
	using ParametersManager.Valorizations.Configurations;
	using ParametersManager.Valorizations.Parameters;
	using ParametersManager.Architecture;
	using ScopeGUI.Services;
	using PMA = ParametersManager.Valorizations.Attributes;

	
	/// <summary>
	/// Manage the capture information
	/// as a list of parameters with device name, path and value to capture
	/// </summary>
	public class CaptureData {
		
		/// <summary>
		/// Keeps three model string lists aligned by index: device names, parameter paths and
		/// captured values. parametersList and parametersValues are the resolved local mirrors of
		/// those lists.
		/// </summary>
		public event EventHandler<CaptureDataValueChangeEventArgs> CaptureDataValueChanged  = delegate {};
		private object syncLock = new object();

		private readonly List<ParameterInfo> parametersList = new List<ParameterInfo>();
		private readonly List<string> parametersValues = new List<string>();
		private readonly IParametersManagerPort scopeParameter;
		private readonly ScopeType scopeType;
		
		private bool captureEnable = false; // is captureEnable for the scopetype
		private PMA.BooleanAttribute captureEnableAttribute;  
		
		private PMA.ListOfStringsAttribute modelParameterDeviceNamesList;
		private PMA.ListOfStringsAttribute modelParametersList;
		private PMA.ListOfStringsAttribute modelParametersValues; // contains the string list corresponding to the edited values. 

		private readonly ServiceManager servicesManager;
		/// <summary>
		/// All three flags must be set before UpdateParameterList rebuilds anything; this lets the
		/// lists arrive in any order and still produce a single rebuild once all three are present.
		/// </summary>
		private bool bParameterDeviceNamesList;
		private bool bParametersListUpdated;
		private bool bParametersValuesUpdated;
		
		// ---------- public members --------
		
		/// <summary>
		/// Constructor of capture data manager.
		/// </summary>
		/// <param name="scopeType">The capture scope type. (edit from or service)</param>
		/// <param name="scopeParameter">access the pm, systemConfiguration, capturedata </param>
		/// <param name="servicesManager">Manager of the current device model</param>
		public CaptureData( ScopeType scopeType,
		                   IParametersManagerPort scopeParameter,
		                   ServiceManager servicesManager) {
			
			this.servicesManager = servicesManager;
			this.scopeType = scopeType;
			this.scopeParameter = scopeParameter;
			LoadFromModel();
		}

		public List<ParameterInfo> ParametersList
		{
			get {
				return parametersList;
			}
		}
		
		public List<string> ParametersValues
		{
			get {
				return parametersValues;
			}
		}
		
		public string ModelParameterDeviceNamesList
		{
			get {
				return modelParameterDeviceNamesList.AsString();
			}
			set {
				// A null or empty value is ignored, so setting a property to an empty string never
				// clears the model list.
				if(!String.IsNullOrEmpty(value)) {
					modelParameterDeviceNamesList.ChangeFromString(this, value);
					bParameterDeviceNamesList = true;
					UpdateParameterList();
				}
			}
		}
		
		public string ModelParametersList
		{
			get {
				return modelParametersList.AsString();
			}
			set {
				if(!String.IsNullOrEmpty(value)) {
					modelParametersList.ChangeFromString(this, value);
					bParametersListUpdated = true;
					UpdateParameterList();
				}
			}
		}
		
		public string ModelParametersValues
		{
			get {
				return modelParametersValues.AsString();
			}
			set {
				if(!String.IsNullOrEmpty(value)) {
					modelParametersValues.ChangeFromString(this, value);
					bParametersValuesUpdated = true;
					UpdateParameterList();
				}
			}
		}		

		/// <summary>
		/// Return the capturedata management activation 
		/// </summary>
		public bool CaptureEnable {
			get {
				return captureEnable;
			}
			set {
				if (captureEnable != value) {
					captureEnable = value;
					captureEnableAttribute.ChangeFrom(this, captureEnable);
				}
			}
		}
		
		/// <summary>
		/// Synchronize the parameterslist with the modelList name from the selected devicemodel
		/// </summary>
		private void UpdateParameterList() {
			// The rebuild runs only after device names, paths and values have all been updated
			// since the last rebuild. For example, setting only ModelParametersList leaves the
			// lists untouched until the other two are set as well.
			if (bParameterDeviceNamesList && bParametersListUpdated && bParametersValuesUpdated ) {
				
					parametersList.Clear();
					parametersValues.Clear();
					
					IDeviceParameterService deviceModelService = servicesManager.GetService<IDeviceParameterService>();

					string deviceName;
					string parametersListStrings;
					string parametersValuesStrings = string.Empty;

					// id of the element must be the same for each list
					for (int index = 0; index < modelParameterDeviceNamesList.Count; index++) {
						// copy model string into deviceName, parametersList var
						deviceName = modelParameterDeviceNamesList.GetItem(index);
						// This assumes modelParametersList has at least as many items as the
						// device-name list, because it is read at the same index without a bounds
						// check.
						parametersListStrings = modelParametersList.GetItem(index);
						
						// When there are fewer values than names, the value from the previous
						// index is carried forward rather than reset to empty.
						try {
							if( index < modelParametersValues.Count)
								parametersValuesStrings = modelParametersValues.GetItem(index);
						}	catch {
							
						}
						
						// add a reference to the parameter information into the ParameterList
						CaptureDataParameterInfo parameterInfo = 
							(CaptureDataParameterInfo) Utility.GetParameterInfoFromDeviceModel<CaptureDataParameterInfo>(
								deviceModelService.RootDeviceModel, scopeType, deviceName, parametersListStrings);
						// Unresolved parameters are skipped for both local lists, so they stay
						// aligned with each other but may no longer match the model indices.
						if (parameterInfo != null) {
							parametersList.Add(parameterInfo);
							parametersValues.Add(parametersValuesStrings);
						} else {
							Debug.WriteLine("Scope::CaptureData::UpdateParameterList:: parameter: devicename=" + deviceName + "pmPath=" + parametersListStrings + "not found");
						}
					}
					bParameterDeviceNamesList = false;
					bParametersListUpdated = false;
					bParametersValuesUpdated = false;
			}
		}
		
		/// <summary>
		/// Recreate the list of parameter. 
		/// It takes the corresponding path in scopemodel into the actual selected device PM. (Configuration identical from several device model)
		/// </summary>
		internal void ReloadParameterList(ScopeType type) {
			
				parametersList.Clear();
				parametersValues.Clear();
			
				IDeviceParameterService deviceModelService = servicesManager.GetService<IDeviceParameterService>();
				string valueStrings = string.Empty;
					
				for (int index = 0; index < modelParameterDeviceNamesList.Count; index++) {
					string deviceName = modelParameterDeviceNamesList.GetItem(index);
					string parametersListStrings = modelParametersList.GetItem(index);

					// Same carry-forward as in UpdateParameterList: a missing value reuses the
					// previous one.
					try {
						if( index < modelParametersValues.Count)
							valueStrings = modelParametersValues.GetItem(index);
					}	catch {
							
					}
					// add a reference to the parameter information into the ParameterList
					CaptureDataParameterInfo parameterInfo = 
						(CaptureDataParameterInfo) Utility.GetParameterInfoFromDeviceModel<CaptureDataParameterInfo>(
							deviceModelService.RootDeviceModel, type,  deviceName, parametersListStrings);
					if (parameterInfo != null) {
						parametersList.Add(parameterInfo);
						parametersValues.Add(valueStrings);
					} else {
						Debug.WriteLine("Scope::CaptureData::UpdateParameterList: parameter: devicename=" + deviceName + "pmPath=" + parametersListStrings + "not found");
					}
				}
		}
		
		/// <summary>
		/// Load into the scopeModel, load edit, service and configuration
		/// </summary>
		private void LoadFromModel() {
			IModel scopeModelpm = scopeParameter.GetModel("ExtraDataPM");
			if( scopeModelpm == null )
			{
				return;
			}
			
			// The flags are set before the config checks, so the final UpdateParameterList call
			// rebuilds at once from the model.
			bParameterDeviceNamesList = true;
			bParametersListUpdated = true;
			bParametersValuesUpdated = true;
			
			IConfiguration scopeConfig = scopeModelpm.GetConfiguration( "ScopeConfig" );
			if (scopeConfig == null)
			{
				return;
			}
			
 			// Unlike scopeConfig, the per-type configuration and the attributes read from it are
 			// not null-checked, so a model missing them throws here.
 			IConfiguration config = scopeModelpm.GetConfiguration( scopeType.ToString() );

 			IParameter captureData = config.GetParameter("CaptureData");
			
			captureEnableAttribute = (PMA.BooleanAttribute)captureData.GetAttribute ("CaptureDataEnable") ;
			captureEnable = captureEnableAttribute.AsBoolean();

			modelParameterDeviceNamesList = (PMA.ListOfStringsAttribute) captureData.GetAttribute("ParameterDeviceNamesList");
			modelParametersList = (PMA.ListOfStringsAttribute) captureData.GetAttribute("ParametersList");
			modelParametersValues = (PMA.ListOfStringsAttribute) captureData.GetAttribute("ParametersValues");
			// Only the values list is watched; changes to names or paths made outside these
			// setters are not mirrored.
			modelParametersValues.ValueChanged += modelParameterValue_ValueChanged;
			
			UpdateParameterList();
		}
		
		void modelParameterValue_ValueChanged(object sender, PM.Attributes.IAttribute attribute)
		{
			//always loop if they are more value attribute, because they are loaded after the arrival the parameter device names attribute
			//we have to reinitialize the value before firing the event
			lock (syncLock)
			{
				parametersValues.Clear();
				IDeviceParameterService deviceModelService = servicesManager.GetService<IDeviceParameterService>();
				for (int index = 0; index < modelParametersValues.Count ; index++)
				{
					// An event is raised only for indices present in all three lists, which guards
					// against one list loading later than the others.
					if (index < modelParametersValues.Count && index < modelParameterDeviceNamesList.Count  && index < modelParametersList.Count )
					{
						// As in UpdateParameterList, the value of a parameter skipped as unresolved
						// is left out, so the local values stay aligned with parametersList.
						if (Utility.GetParameterInfoFromDeviceModel<CaptureDataParameterInfo>(deviceModelService.RootDeviceModel, scopeType, modelParameterDeviceNamesList.GetItem(index), modelParametersList.GetItem(index)) != null)
							parametersValues.Add(modelParametersValues.GetItem(index));
						CaptureDataValueChanged(this, new CaptureDataValueChangeEventArgs(modelParameterDeviceNamesList.GetItem(index), modelParametersList.GetItem(index), modelParametersValues.GetItem(index)));
					}	
				}
			}
		}
		
		
		// ---------- internal members --------
		
		internal bool AddParameter(CaptureDataParameterInfo parameterInfo) {
			if (parameterInfo == null) {
				throw new ArgumentNullException();
			}
			bool alreadyExists = false;
			// with the same device name
			foreach (CaptureDataParameterInfo pi in parametersList) {
				// Non-short-circuit & is used, so both comparisons always run; a duplicate is a
				// match on both device name and path.
				if (pi.DeviceName.Equals(parameterInfo.DeviceName) & pi.Path.Equals(parameterInfo.Path)) {
					alreadyExists = true;
				}
			}

			if (!alreadyExists) {
				parametersList.Add(parameterInfo);
				modelParameterDeviceNamesList.Add(parameterInfo.DeviceName);
				modelParametersList.Add(parameterInfo.Path);
				// The value slot is added as an empty string so the three model lists stay the
				// same length.
				modelParametersValues.Add("");
				return true;
			}
			return false;
		}

		internal bool RemoveParameter(CaptureDataParameterInfo parameterInfo) {
			if (parameterInfo == null) {
				throw new ArgumentNullException();
			}
			int index = 0;
			bool RemoveSucceed = false;
			foreach (CaptureDataParameterInfo pi in parametersList) {
				if (pi.DeviceName.Equals(parameterInfo.DeviceName) & pi.Path.Equals(parameterInfo.Path)) {
					// Name, path and value are removed at the matched entry's model index, so the
					// three lists stay aligned when names or paths repeat or some were skipped as
					// unresolved.
					index = ScopeParameterSettingsData.GetModelIndex(modelParameterDeviceNamesList, modelParametersList, pi.DeviceName, pi.Path);
					modelParameterDeviceNamesList.RemoveAt(index);
					modelParametersList.RemoveAt(index);
					if( index < modelParametersValues.AsList().Count ) {
						modelParametersValues.RemoveAt(index);
					}
					parametersList.Remove(parameterInfo);
					RemoveSucceed = true;
					break;
				}
				index++;
			}
			
			// This is also checked when nothing was removed, so calling it on an empty list sets
			// CaptureEnable to false.
			if(parametersList.Count == 0) {
				// if the user remove the last parameter, then reset the CaptureEnable to false
				CaptureEnable = false;
			}
			return RemoveSucceed;
		}
		
		/// <summary>
		/// Modify a parameter into the list from the path it is one at a time possible
		/// </summary>
		/// <param name="oldParameterInfo"></param>
		/// <param name="newParameterInfo"></param>
		internal bool ModifyParameter( CaptureDataParameterInfo oldParameterInfo, CaptureDataParameterInfo newParameterInfo) {
			if (oldParameterInfo == null | newParameterInfo == null ) {
				throw new ArgumentNullException();
			}
			int index = 0;
			foreach (CaptureDataParameterInfo pi in parametersList) {
				if (pi.DeviceName.Equals(oldParameterInfo.DeviceName) & pi.Path.Equals(oldParameterInfo.Path)) {
					
					// remove old parameters
					int modelIndex = ScopeParameterSettingsData.GetModelIndex(modelParameterDeviceNamesList, modelParametersList, pi.DeviceName, pi.Path);
					modelParameterDeviceNamesList.RemoveAt(modelIndex);
					// Removing and then inserting at the matched model index keeps the position
					// unchanged when names or paths repeat or some were skipped as unresolved.
					modelParametersList.RemoveAt(modelIndex);
					
					// insert new parameters at the same position...most flexible version
					modelParameterDeviceNamesList.Insert( modelIndex, newParameterInfo.DeviceName);
					modelParametersList.Insert(modelIndex, newParameterInfo.Path);
					// The captured value is cleared, because it belonged to the old parameter.
					modelParametersValues.SetItem(modelIndex, "");
					parametersList[index] = newParameterInfo;
					
					return true;
				}
				index++;
			}
			return false;
		}

		internal CaptureDataParameterInfo GetParameter(string path, string deviceName) {
			// An empty string is rejected the same way as null.
			if (string.IsNullOrEmpty(path)|| string.IsNullOrEmpty(deviceName)) {
				throw new ArgumentNullException();
			}
			foreach (CaptureDataParameterInfo pi in ParametersList) {
				if (pi.DeviceName.Equals(deviceName) & pi.Path.Equals(path)) {
					return pi;
				}
			}
			return null;
		}
	}
	
	/// <summary>
	/// When a capture value is changed, this event could be raised, so listener can update the capture value information for each parameter
	/// </summary>
	public class CaptureDataValueChangeEventArgs : EventArgs
	{
		public CaptureDataValueChangeEventArgs(string deviceName, string parameterPath, string captureValue)
		{
			this.deviceName = deviceName;
			this.parameterPath = parameterPath;
			this.captureValue = captureValue;
		}
				
		private readonly string deviceName;
		private readonly string parameterPath;
		private readonly string captureValue;
		
		public string DeviceName {
			get {
				return deviceName;
			}
		}
		public string ParameterPath {
			get {
				return parameterPath;
			}
		}
		public string CaptureValue {
			get {
				return captureValue;
			}
		}	
	}
		
}
