// Stand-in for the FDT host's interop assembly: the FDT 1.x interfaces that a frame and a DTM
// call on each other, with only the members that this program calls or implements.
using System.Collections;
using UCOMIStream = System.Runtime.InteropServices.UCOMIStream;

namespace Jigfdt.Fdt100
{
    public interface IDtm
    {
        bool Environment(string systemTag, IFdtContainer container);
        bool InitNew(string deviceType);
        bool Config(string userInfo);
        string GetFunctions(string operationState);
        bool InvokeFunctionRequest(string invokeId, string functionCall);
        bool PrepareToDelete();
        bool PrepareToRelease();
        bool PrepareToReleaseCommunication();
        bool PrivateDialogEnabled(bool enabled);
        bool ReleaseCommunication();
        bool SetCommunication(IFdtCommunication communication);
        bool SetLanguage(int languageId);
        bool SetSystemGuiLabel(string systemGuiLabel);
    }

    public interface IDtm2
    {
        bool Environment2(string systemTag, IFdtContainer container, string frameInfo);
    }

    public interface IDtmInformation
    {
        string GetInformation();
    }

    public interface IDtmInformation2
    {
        string GetDeviceIdentificationInformation(string request, string protocolId);
    }

    public interface IDtmActiveXInformation
    {
        string GetActiveXGuid(string functionCall);
        string GetActiveXProgId(string functionCall);
    }

    public interface IDtmChannel
    {
        IFdtChannelCollection GetChannels();
    }

    public interface IDtmParameter
    {
        string GetParameters(string parameterPath);
        bool SetParameters(string parameterPath, string fdtXmlDocument);
    }

    public interface IDtmOnlineParameter
    {
        bool CancelAction(string invokeId);
        bool DownloadRequest(string invokeId, string parameterPath);
        bool UploadRequest(string invokeId, string parameterPath);
    }

    public interface IDtmDiagnosis
    {
        bool InitCompare(string toCompareSystemTag);
        bool ReleaseCompare();
        bool Compare();
    }

    public interface IDtmOnlineDiagnosis
    {
        string Compare();
        string GetDeviceStatus();
    }

    public interface IDtmImportExport
    {
        bool Import(UCOMIStream stream);
        bool Export(UCOMIStream stream);
    }

    public interface IDtmDocumentation
    {
        string GetDocumentation(string functionCall);
    }

    public interface IDtmApplication
    {
        bool StartApplication(string invokeId, string functionCall, string windowTitle);
        bool ExitApplication(string invokeId);
    }

    public interface IDtmSingleDeviceDataAccess
    {
        void ItemListRequest(string invokeId);
        void ReadRequest(string invokeId, string itemSelectionList);
        void WriteRequest(string invokeId, string itemList);
        bool CancelRequest(string invokeId);
    }

    public interface IDtmSingleInstanceDataAccess
    {
        string GetItemList();
        string Read(string itemSelectionList);
        string Write(string itemList);
    }

    public interface IComparableDtm
    {
        void GetLastModification(out string pbstrXmlModification, out bool pbRet);
        void OnChildValidateModification(string bstrSystemTag, string bstrXmlModification, out bool pbRet);
        string GetDataToCompare();
    }

    public interface IDtmActiveXControl
    {
        bool Init(string invokeId, string functionCall, IDtm dtm);
        bool PrepareToRelease();
    }

    public interface IFdtEvents
    {
        void OnChildParameterChanged(string systemTag);
        void OnParameterChanged(string systemTag, string parameter);
        void OnLockDataSet(string systemTag, string userName);
        bool OnUnlockDataSet(string systemTag, string userName);
    }

    public interface IFdtCommunicationEvents
    {
        void OnAbort(string communicationReference);
        void OnConnectResponse(string invokeId, string response);
        void OnDisconnectResponse(string invokeId, string response);
        void OnTransactionResponse(string invokeId, string response);
    }

    public interface IFdtCommunicationEvents2
    {
        void OnConnectResponse2(string invokeId, string parentInformation, string response);
    }

    public interface IFdtChannel
    {
        string GetChannelParameters(string parameterPath, string protocolId);
        string GetChannelPath();
        bool SetChannelParameters(string parameterPath, string protocolId, string XmlDocument);
    }

    public interface IFdtChannelCollection : IEnumerable
    {
        int Count { get; }
        IFdtChannel get_Item(ref object pvarIndex);
    }

    public interface IDtmEvents
    {
        void OnApplicationClosed(string invokeId);
        void OnDownloadFinished(string invokeId, bool success);
        void OnErrorMessage(string systemTag, string errorMessage);
        void OnFunctionChanged(string systemTag);
        void OnInvokedFunctionFinished(string invokeId, bool success);
        void OnOnlineStateChanged(string systemTag, bool onlineState);
        void OnParameterChanged(string systemTag, string parameterDescription);
        void OnPreparedToRelease(string systemTag);
        void OnPreparedToReleaseCommunication(string systemTag);
        void OnProgress(string systemTag, string title, short percent, bool showProgressBar);
        void OnUploadFinished(string invokeId, bool success);
    }

    public interface IDtmSingleDeviceDataAccessEvents
    {
        void OnItemListResponse(string invokeId, string response);
    }

    public interface IDtmEvents2
    {
        void OnStateChanged(string systemTag, string dtmState);
    }

    public interface IFdtContainer
    {
        bool LockDataSet(string systemTag);
        bool SaveRequest(string systemTag);
        bool UnlockDataSet(string systemTag);
    }

    public interface IFdtCommunication
    {
        bool Abort(string communicationReference);
        bool ConnectRequest(IFdtCommunicationEvents callback, string invokeId, string protocolId, string fdtXmlDocument);
        bool DisconnectRequest(string invokeId, string fdtXmlDocument);
        string GetSupportedProtocols();
        bool TransactionRequest(string invokeId, string fdtXmlDocument);
    }

    public interface IFdtTopology
    {
        IDtm GetDtmForSystemTag(string systemTag);
        bool ReleaseDtmForSystemTag(string systemTag);
    }

    public interface IFdtActiveX
    {
        bool OpenActiveXControlRequest(string systemTag, string functionCall);
        bool CloseActiveXControlRequest(string invokeId);
    }

    public interface IFdtActiveX2
    {
        bool OpenDialogActiveXControlRequest(string systemTag, string functionCall);
    }

    public interface IFdtDialog
    {
        string UserDialog(string systemTag, string userMessage);
    }
}
