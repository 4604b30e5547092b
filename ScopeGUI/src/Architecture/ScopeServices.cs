/*
 * Drives the scope's five system services (start and stop acquisition, configure scope, force
 * trigger start and stop) through enum attributes in the "ScopeServices" configuration of the
 * "ExtraDataPM" model. A service is requested by writing a state string such as
 * "ExecuteServiceAsked" into its attribute. The constructor caches each attribute's "Enable"
 * property and subscribes to later changes of it. Each change is turned into a typed event so the
 * GUI can enable or disable its controls. A shared handler watches the service states written
 * back: a failure opens a message dialog with the last error, and a prepare state on start
 * acquisition raises PrepareToExecute.
 */
namespace ScopeGUI.Architecture
{
	using System;
	using ArchitectureLayer.Architecture;
	using ParametersManager.Valorizations;
	using ParametersManager.Valorizations.Model;
	using ParametersManager.Valorizations.Configurations;
	using ParametersManager.Valorizations.Attributes;
	using ParametersManager.Valorizations.Attributes.Enum;
	using ScopeGUI.Architecture.ScopeModel;
	using ScopeGUI.Services;
	using System.Diagnostics;
	using System.Xml;
	using RENLAVO.FM;
	using System.Collections.Generic;
	
	
	public class ScopeServices : IScopeServices
	{
		
		/// <summary>
		/// Each enable event carries the new boolean value. Initialising to an empty delegate lets
		/// the handlers raise events without a null check.
		/// </summary>
		public event EventHandler<ScopeStateEnableEventArgs> ScopeStartEnable = delegate {};
		public event EventHandler<ScopeStateEnableEventArgs> ScopeStopEnable = delegate {};
		public event EventHandler<ScopeStateEnableEventArgs> ScopeConfigureEnable = delegate {};
		public event EventHandler<ScopeStateEnableEventArgs> ScopeForceTriggerStartEnable = delegate {};
		public event EventHandler<ScopeStateEnableEventArgs> ScopeForceTriggerStopEnable = delegate {};
		/// <summary>
		/// Raised only when the start acquisition attribute takes the PrepareToExecuteService
		/// state. The event args carry that attribute's Id.
		/// </summary>
		public event EventHandler<PrepareToExecuteEventArgs> PrepareToExecute = delegate {};
		/// <summary>
		/// Raised only when the ProcessKeepTrace property becomes true. A change to false only
		/// updates the cached field.
		/// </summary>
		public event EventHandler<ScopeStateEnableEventArgs> ProcessKeepTrace = delegate {};

		
		#region Services Name in configuration SERVICES
		
		/// <summary>
		/// These hold the service state as an enum string. Each stays null if the model is absent,
		/// or if the configuration attribute is not a UInt32EnumAttribute, because the constructor
		/// uses an as cast.
		/// </summary>
		private readonly UInt32EnumAttribute systemConfigureScopeAttr;
		private readonly UInt32EnumAttribute systemForceTriggerStartAttr;
		private readonly UInt32EnumAttribute systemForceTriggerStopAttr;
		private readonly UInt32EnumAttribute systemStartAcquisitionAttr;
		private readonly UInt32EnumAttribute systemStopAcquisitionAttr;
		
		// Properties
		private const string _Property_Enable_Id = "Enable";
		/// <summary>
		/// This property is only looked up on the start acquisition attribute.
		/// </summary>
		private const string _Property_ProcessKeepTrace_Id = "ProcessKeepTrace";
		
		private const string _ServiceConfigureScope = "SystemConfigureScope";
		private const string _ServiceGetScopeData = "SystemGetScopeData";
		private const string _ServiceStartAcquisition = "SystemStartAcquisition";
		private const string _ServiceStartForceTrigger = "SystemForceTriggerStart";
		private const string _ServiceStopAcquisition = "SystemStopAcquisition";
		private const string _ServiceStopForceTrigger = "SystemForceTriggerStop";
	
	#endregion		
	

		// names of the Scope configurations 
		private const string CONFIG_NAME_SCOPE_SERVICES = "ScopeServices";
		
	
		/// <summary>
		/// The GUI writes the prepare and execute-asked states into the service attributes.
		/// systemServiceAttr_ValueChanged compares the attribute's string value against the
		/// succeeded, failed and prepare states.
		/// </summary>
		public const string HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED = "ExecuteServiceAsked";
		public const string HMI_SERVICE_STATE_EXECUTION_HAS_FAILED = "ExecutionFailed";
		public const string HMI_SERVICE_STATE_EXECUTION_HAS_SUCCEEDED = "ExecutionSucceeded";
		public const string HMI_SERVICE_STATE_PREPARE_TO_EXECUTE_SERVICE = "PrepareToExecuteService";
		public const string HMI_SERVICE_STATE_NONE = "None";
		
		/// <summary>
		/// This is the same model name that CaptureData loads its capture settings from.
		/// </summary>
		private const string SCOPE_MODEL_NAME = "ExtraDataPM";
		
		/// <summary>
		/// Cached enable flags start as false. After construction they change only through the
		/// property-change handlers. The public getters below return these cached values and never
		/// query the model.
		/// </summary>
		private bool configureEnable;
		private bool forceStartEnable;
		private bool forceStopEnable;
		private bool startEnable;
		private bool stopEnable;
		
		private readonly IKernel kernel;
		private readonly ServiceManager servicesManager;
		private bool processKeepTrace;
		
		public ScopeServices(ScopeGUIBrick scopeGUIBrick)
		{
			// If this lookup returns null, the whole setup block is skipped. All attribute fields
			// then stay null and every enable flag stays false.
			IModel scopeModelpm = scopeGUIBrick.scopeParametersManagerPort.GetModel(SCOPE_MODEL_NAME);
			
			kernel = scopeGUIBrick.Kernel;
			Debug.Assert( kernel != null );
			
			servicesManager = scopeGUIBrick.ServicesManager;
			
			if( scopeModelpm != null )
			{
				IConfiguration servicesConfig = scopeModelpm.GetConfiguration( CONFIG_NAME_SCOPE_SERVICES );
				
				systemStartAcquisitionAttr = servicesConfig.GetAttribute(_ServiceStartAcquisition) as UInt32EnumAttribute;
				systemStopAcquisitionAttr = servicesConfig.GetAttribute(_ServiceStopAcquisition) as UInt32EnumAttribute;
				systemConfigureScopeAttr = servicesConfig.GetAttribute(_ServiceConfigureScope) as UInt32EnumAttribute;
				systemForceTriggerStartAttr = servicesConfig.GetAttribute(_ServiceStartForceTrigger) as UInt32EnumAttribute;
				systemForceTriggerStopAttr = servicesConfig.GetAttribute(_ServiceStopForceTrigger) as UInt32EnumAttribute;
				
				// Each service attribute is wired up on its own. A missing attribute or missing
				// property leaves only its own flag false, with no subscription for it.
				if( systemStartAcquisitionAttr != null )
				{
					systemStartAcquisitionAttr.ValueChanged += systemServiceAttr_ValueChanged;
					
					IAttribute enable = systemStartAcquisitionAttr.GetProperty(_Property_Enable_Id);
					if( enable != null )
					{
						// The current value is read before subscribing. No enable event is raised
						// for this initial value; listeners read it through the property.
						startEnable = enable.AsBoolean();
						enable.ValueChanged += StartEnableChanged;
					}
					
					// The same local variable is reused for the ProcessKeepTrace property of the
					// start acquisition attribute.
					enable = systemStartAcquisitionAttr.GetProperty(_Property_ProcessKeepTrace_Id);
					if( enable != null )
					{
						processKeepTrace = enable.AsBoolean();
						enable.ValueChanged += ProcessKeepTraceChanged;
					}
				}
				
				if( systemStopAcquisitionAttr != null )
				{
					systemStopAcquisitionAttr.ValueChanged += systemServiceAttr_ValueChanged;
					
					IAttribute enable = systemStopAcquisitionAttr.GetProperty(_Property_Enable_Id);
					if( enable != null )
					{
						stopEnable = enable.AsBoolean();
						enable.ValueChanged += StopEnableChanged;
					}
				}
				
				if( systemConfigureScopeAttr != null )
				{
					systemConfigureScopeAttr.ValueChanged += systemServiceAttr_ValueChanged;
					
					IAttribute enable = systemConfigureScopeAttr.GetProperty(_Property_Enable_Id);
					if( enable != null )
					{
						configureEnable = true;
						enable.ValueChanged += ConfigureEnableChanged;
					}
				}
				
				if( systemForceTriggerStartAttr != null )
				{
					systemForceTriggerStartAttr.ValueChanged += systemServiceAttr_ValueChanged;
					
					IAttribute enable = systemForceTriggerStartAttr.GetProperty(_Property_Enable_Id);
					if( enable != null )
					{
						forceStartEnable = enable.AsBoolean();
						enable.ValueChanged += ForceTriggerStartEnableChanged;
					}
				}
				
				if( systemForceTriggerStopAttr != null )
				{
					systemForceTriggerStopAttr.ValueChanged += systemServiceAttr_ValueChanged;
					
					IAttribute enable = systemForceTriggerStopAttr.GetProperty(_Property_Enable_Id);
					if( enable != null )
					{
						forceStopEnable = enable.AsBoolean();
						enable.ValueChanged += ForceTriggerStopEnableChanged;
					}
				}
			}
		}
		
		public bool StartEnable
		{
			get {
				return startEnable;
			}
		}

		public bool StopEnable
		{
			get {
				return stopEnable;
			}
		}

		public bool ForceStartEnable
		{
			get {
				return forceStartEnable;
			}
		}
		
		public bool ForceStopEnable
		{
			get {
				return forceStopEnable;
			}
		}
		
		public bool ConfigureEnable
		{
			get {
				return configureEnable;
			}
		}
		
		/// <summary>
		/// This writes PrepareToExecuteService into the start acquisition attribute. When that
		/// attribute's ValueChanged delivers this state, the shared handler raises PrepareToExecute
		/// for listeners.
		/// </summary>
		public void PrepareStartAcquisition()
		{
			Debug.WriteLine("Scope::ScopeServices::PrepareStartAcquisition=PrepareToExecuteService");
			systemStartAcquisitionAttr.ChangeFromString( this, HMI_SERVICE_STATE_PREPARE_TO_EXECUTE_SERVICE );
		}

		
		/// <summary>
		/// This writes ExecuteServiceAsked, the same request state used by the stop, configure and
		/// force trigger methods.
		/// </summary>
		public void StartAcquisition()
		{
			Debug.WriteLine("Scope::ScopeServices::StartAcquisition=ExecuteServiceAsked");
			systemStartAcquisitionAttr.ChangeFromString( this, HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED );
		}
		
		public void StopAcquisition()
		{
			Debug.WriteLine("Scope::ScopeServices::StopAcquisition=ExecuteServiceAsked");
			systemStopAcquisitionAttr.ChangeFromString( this, HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED );
		}
		
		/// <summary>
		/// The service request is written first. Only then is the OnParameterChanged notification
		/// sent, so receivers of the event see the configure request already set.
		/// </summary>
		public void ConfigureScope()
		{
			Debug.WriteLine("Scope::ScopeServices::ConfigureScope=ExecuteServiceAsked");
			// set scope config system service 'SystemConfigureScope'
			systemConfigureScopeAttr.ChangeFromString( this, HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED );
			// update parameter values of FDT
			NotifyToFDTOnParameterChanged();
		}
		
		public void GetScopeData()
		{
			Debug.WriteLine("Scope::ScopeServices::GetScopeData=ExecuteServiceAsked");

		}
		
		public void ForceTriggerStart()
		{
			Debug.WriteLine("Scope::ScopeServices::ForceTriggerStart=ExecuteServiceAsked");
			systemForceTriggerStartAttr.ChangeFromString( this, HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED );
		}
		
		public void ForceTriggerStop()
		{
			Debug.WriteLine("Scope::ScopeServices::ForceTriggerStop=ExecuteServiceAsked");
			systemForceTriggerStopAttr.ChangeFromString( this, HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED );
		}
		
		/// <summary>
		/// A single handler is subscribed on all five service attributes. It tells the cases apart
		/// by the attribute's string value and, for the prepare state, by its Id.
		/// </summary>
		private void systemServiceAttr_ValueChanged(object sender, IAttribute attribute)
		{
			UInt32EnumAttribute enumAttribute = attribute as UInt32EnumAttribute;
			if( enumAttribute != null )
			{
				if (enumAttribute.AsString() == HMI_SERVICE_STATE_EXECUTION_HAS_SUCCEEDED) {
					// manage exception HMI_SERVICE_STATE_EXECUTION_HAS_SUCCEEDED
					
				} else if(enumAttribute.AsString() == HMI_SERVICE_STATE_EXECUTION_HAS_FAILED) {
					// manage exception HMI_SERVICE_STATE_EXECUTION_HAS_FAILED
					
					// ask the service manager for the configuration
					IScopeConfiguration config = servicesManager.GetService<IScopeConfiguration>();
					
					// When no IScopeConfiguration service is registered, the failure produces no
					// log line and no dialog.
					if (config != null) {
						string message = config.Acquisition.LastErrorMessage;
						string functionFailed = config.Acquisition.LastErrorService;
						Debug.WriteLine("Scope::ScopeServices::Servicefailed =" + enumAttribute.Id + " Message=" + message + " Service=" +functionFailed);
						
						MsgConf MsgConf = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok,
				                                      Properties.Resources.Message_Title_Info);
						// The dialog text lists the failing service name first, then the error
						// message. Both are taken from the acquisition's last error fields.
						List<string> messageTexts = new List<string> { functionFailed, message};
									
						DialogService.DisplayMessageDialogBox( MsgConf, kernel, messageTexts);
					}
				} else if(enumAttribute.AsString() == HMI_SERVICE_STATE_PREPARE_TO_EXECUTE_SERVICE) {
					// The Id is compared without regard to case. A prepare state on any other
					// service attribute is ignored.
					if( enumAttribute.Id.Equals(_ServiceStartAcquisition, StringComparison.InvariantCultureIgnoreCase) )
					{
						PrepareToExecute( this, new PrepareToExecuteEventArgs( enumAttribute.Id ));
					}
					
				}
			}
		}
		
		/// <summary>
		/// All the enable handlers follow the same pattern: ignore a null attribute, refresh the
		/// cached flag, then raise the matching event with the new value.
		/// </summary>
		private void StartEnableChanged(object sender, IAttribute attribute) {
			if( attribute != null ) {
				startEnable = attribute.AsBoolean();
				ScopeStartEnable( this, new ScopeStateEnableEventArgs(startEnable) );
			}
		}
		
		private void ProcessKeepTraceChanged(object sender, IAttribute attribute) {
			if( attribute != null ) {
				processKeepTrace = attribute.AsBoolean();
				// Only a transition to true reaches listeners. For example, a value of false
				// updates processKeepTrace without raising any event.
				if( processKeepTrace ) {
					ProcessKeepTrace( this, new ScopeStateEnableEventArgs(processKeepTrace) );
				}
			}
		}
		
		private void StopEnableChanged(object sender, IAttribute attribute) {
			if( attribute != null ) {
				stopEnable = attribute.AsBoolean();
				ScopeStopEnable( this, new ScopeStateEnableEventArgs(stopEnable) );
			}
		}
		
		private void ConfigureEnableChanged(object sender, IAttribute attribute) {
			if( attribute != null ) {
				configureEnable = attribute.AsBoolean();
				ScopeConfigureEnable( this, new ScopeStateEnableEventArgs(configureEnable) );
			}
		}
		
		private void ForceTriggerStartEnableChanged(object sender, IAttribute attribute) {
			if( attribute != null ) {
				forceStartEnable = attribute.AsBoolean();
				ScopeForceTriggerStartEnable( this, new ScopeStateEnableEventArgs(forceStartEnable) );
			}
		}
		
		private void ForceTriggerStopEnableChanged(object sender, IAttribute attribute) {
			if( attribute != null ) {
				forceStopEnable = attribute.AsBoolean();
				ScopeForceTriggerStopEnable( this, new ScopeStateEnableEventArgs(forceStopEnable) );
			}
		}
		
		
	 /// <summary>
	 /// Builds a document whose only content is an empty root element named OnParameterChanged. Its
	 /// InnerXml, the serialized element, is sent through the kernel's services manager under the
	 /// same event name.
	 /// </summary>
	 private void NotifyToFDTOnParameterChanged()  
     {  
         XmlDocument xmlDoc = new XmlDocument();  
   
         XmlElement xmlEventElement = xmlDoc.CreateElement("OnParameterChanged");  
         xmlDoc.AppendChild(xmlEventElement);  
   
         kernel.ServicesManager.NotifyEvent("OnParameterChanged", xmlDoc.InnerXml);  
     }  
		}
		
}
