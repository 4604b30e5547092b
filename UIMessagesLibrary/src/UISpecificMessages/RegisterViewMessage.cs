using UIMessagesLibrary.UIBaseMessages;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Configuration;

/// <summary>
/// Interface to be used between UI modules to exchange messages related to View registration 
/// </summary>
namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Message used by UI to register its different View with the DTM
    /// </summary>
    [Serializable()]
    public class RegisterViewRqst : UIDtmRequestMessage
    {
        /// <summary>
        /// Function ID of the View to register
        /// </summary>
        public int FunctionId { get; set; }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected RegisterViewRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public RegisterViewRqst(string panelId, int uiFunctionId)
            :base(panelId)
        {
            // FunctionId is set only here, and there is no parameterless public constructor, so
            // every sender must supply it.
            FunctionId = uiFunctionId;
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Key is "uiFunctionId", not the property name; UnRegisterViewRqst uses the same key
            // for its own id.
            info.AddValue("uiFunctionId", FunctionId);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // GetInt32 throws SerializationException if the key is missing or its value cannot be
            // converted to an int.
            FunctionId = info.GetInt32("uiFunctionId");
        }
    }

    /// <summary>
    /// Response to the RegisterViewRqst Message
    /// </summary>
    [Serializable()]
    public class RegisterViewRsp : UIDtmResponseMessage
    {
        public string OwnerUIModule { get; set; }

        public string ViewName { get; set; }

        public string ViewId { get; set; }

        /// <summary>
        /// IsMultiProcPanel and IsDialogBox are written with the specific data, while IsEnabled and
        /// Visible go with the common data.
        /// </summary>
        public bool IsMultiProcPanel { get; set; }

        public bool IsDialogBox { get; set; }

        public string Configuration { get; set; }

        public string BinaryPath { get; set; }

        public string AssemblyPath { get; set; }

        public string PanelFullNameType { get; set; }

        public string DomainId { get; set; }

        ///<summary>
        /// Get or Sets if a view is enabled or not
        ///</summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Defines if a view is visible or not
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public RegisterViewRsp(string panelId)
            :base(panelId)
        {
            // Every string starts empty so none is sent as null. The four flags are left at false,
            // so a view is disabled and hidden unless the sender sets IsEnabled and Visible.
            OwnerUIModule = string.Empty;
            ViewId = string.Empty;
            ViewName = string.Empty;
            Configuration = string.Empty;
            BinaryPath = string.Empty;
            AssemblyPath = string.Empty;
            PanelFullNameType = string.Empty;
            DomainId = string.Empty;
            
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected RegisterViewRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize common message data since the AssemblyLoaderPanel is responsible to register new panel with the Panel Manager
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void BuildSerializedCommonData(SerializationInfo info, StreamingContext context)
        {
            // These fields go through the common-data override, not the specific one. It does not
            // call the base version, so only the seven values below are written as common data for
            // this message.
            info.AddValue("BinaryPath", BinaryPath);
            info.AddValue("AssemblyPath", AssemblyPath);
            info.AddValue("PanelFullNameType", PanelFullNameType);
            info.AddValue("DomainId", DomainId);
            info.AddValue("Configuration", Configuration);

            // Flags are read back by key, so their place after the strings carries no meaning.
            info.AddValue("IsEnabled", this.IsEnabled);
            info.AddValue("Visible", this.Visible);
        }

        /// <summary>
        /// Deserialize common message data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void UnbuildSerializedCommonData(SerializationInfo info, StreamingContext context)
        {
            // Each key must match one written in BuildSerializedCommonData; a missing key throws
            // SerializationException, so adding a read here without the matching write above
            // breaks every read.
            BinaryPath = info.GetString("BinaryPath");
            AssemblyPath = info.GetString("AssemblyPath");
            PanelFullNameType = info.GetString("PanelFullNameType");
            DomainId = info.GetString("DomainId");
            Configuration = info.GetString("Configuration");

            IsEnabled = info.GetBoolean("IsEnabled");
            Visible = info.GetBoolean("Visible");
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // If this shares a SerializationInfo with the common data, none of these keys may
            // repeat one written there, since AddValue throws on a duplicate name.
            info.AddValue("OwnerUIModule", OwnerUIModule);
            info.AddValue("ViewName", ViewName);
            info.AddValue("ViewId", ViewId);
            info.AddValue("IsMultiProcPanel", IsMultiProcPanel);
            info.AddValue("IsDialogBox", IsDialogBox);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Reads by the same keys that BuildSerializedSpecificData writes.
            OwnerUIModule = info.GetString("OwnerUIModule");
            ViewName = info.GetString("ViewName");
            ViewId = info.GetString("ViewId");
            IsMultiProcPanel = info.GetBoolean("IsMultiProcPanel");
            IsDialogBox = info.GetBoolean("IsDialogBox");
        }
    }

    /// <summary>
    /// Message used by UI to unregister its different View with the DTM
    /// </summary>
    [Serializable()]
    public class UnRegisterViewRqst : UIDtmRequestMessage
    {
        /// <summary>
        /// Function ID of the View to unregister
        /// </summary>
        public int UiFunctionId { get; set; }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected UnRegisterViewRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public UnRegisterViewRqst(string panelId, int uiFunctionId)
            : base(panelId)
        {
            // Same pattern as RegisterViewRqst, but the property is named UiFunctionId.
            UiFunctionId = uiFunctionId;
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Same "uiFunctionId" key as RegisterViewRqst, so both carry the id under one name.
            info.AddValue("uiFunctionId", UiFunctionId);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            UiFunctionId = info.GetInt32("uiFunctionId");
        }
    }

    /// <summary>
    /// Response to the UnRegisterViewRqst Message
    /// </summary>
    [Serializable()]
    public class UnRegisterViewRsp : UIDtmResponseMessage
    {
        /// <summary>
        /// Status of the Unregister operation
        /// </summary>
        public bool Sucess { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public UnRegisterViewRsp(string panelId,bool success)
            :base(panelId)
        {
            // Set once here from the caller; there is no default.
            Sucess = success;
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected UnRegisterViewRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // The key is "Success", so renaming the property does not change the serialized form;
            // the read below must keep the same key.
            info.AddValue("Success", Sucess);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            Sucess = info.GetBoolean("Success");
        }
    }

    /// <summary>
    /// Message sent by panels to the PSPanel in order to specify which PS Properties they 
    /// should monitor.
    /// </summary>
    [Serializable()]
    public class InitializePresenterRqst : UIDtmRequestMessage
    {
        /// <summary>
        /// List of all UI properties (name) attached to a presenter.
        /// </summary>
        public List<string> listPSPropertiesAttribute { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public InitializePresenterRqst(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected InitializePresenterRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // listPSPropertiesAttribute is never set in the constructor; if the sender leaves it
            // null, null is written and the receiver gets null, not an empty list.
            info.AddValue("ListOfPSProperties", listPSPropertiesAttribute);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // The cast succeeds for null; the list keeps duplicate names exactly as sent.
            listPSPropertiesAttribute = (List<string>)info.GetValue("ListOfPSProperties", typeof(List<string>));
        }
    }


    /// <summary>
    /// Message sent to the Presenter to confirm PS Properties attribution or not
    /// </summary>
    [Serializable()]
    public class InitializePresenterRsp : UIDtmResponseMessage
    {
        /// <summary>
        /// True  : if initialize is successful
        /// False : if initialize failed
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// Constructor.
        /// </summary>
        public InitializePresenterRsp(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected InitializePresenterRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Defaults to false, so an unset response reports a failed initialization.
            info.AddValue("Success", Success);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            Success = info.GetBoolean("Success");
        }
    }

    /// <summary>
    /// Message sent to UI module to ask if the associated presenter for the given Id can be released.
    /// </summary>
    [Serializable()]
    public class ReleasePresenterRqst : UIDtmRequestMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ReleasePresenterRqst(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected ReleasePresenterRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Message sent back by the UI panel to the UIFramework telling if it could release the presenter
    /// or not
    /// </summary>
    [Serializable()]
    public class ReleasePresenterRsp : UIDtmResponseMessage
    {
        /// <summary>
        /// True means the presenter can be released.
        /// False means the presenter cannot be released.
        /// </summary>
        public bool success;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="panelId"></param>
        public ReleasePresenterRsp(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ReleasePresenterRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // success is a public field, not a property, and defaults to false, so a response sent
            // without setting it says the presenter cannot be released.
            info.AddValue("Success", success);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            success = info.GetBoolean("Success");
        }
    }
}
