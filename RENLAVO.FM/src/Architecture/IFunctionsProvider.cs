/*
 * The port through which other bricks reach the functions manager. Through it they load and unload
 * functions models and bind functions to services and dialog box owners. They also switch function
 * states globally or by name, execute a function through an asynchronous launcher and show dialog
 * boxes. The last three members answer the host's requests.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using GUIManager.Architecture;
using GUILibraryInterfaces.DialogBox;

namespace RENLAVO.FM.Architecture
{
	/// <summary>
	/// The functions manager port: functions models, function states and execution, and the
	/// message, complex and file dialog boxes.
	/// </summary>
	public interface IFunctionsProvider : IFunctionalPort
	{
		/// <summary>
		/// modelId is the key that UnloadFunctionsModel and the registration methods take later.
		/// </summary>
		string LoadFunctionsModelBuffer(string modelId, string moduleId, string functionsModelFilePath, string dependenciesFilePath);
		void UnloadFunctionsModel(string modelId);

		void RegisterFunctionService(string modelId, string functionModelId, string serviceId);
		void UnregisterFunctionService(string modelId, string functionModelId);
		void RegisterDialogBoxFunctions(string modelId, OwnerUI uiOwner);
		void UnregisterDialogBoxFunctions(string modelId, OwnerUI uiOwner);

		void EnableNotifications(bool enabled);
		void SuspendAllFunctions();
		void RestoreAllFunctions();
		void ProhibitAllFunctions();
		void DisableAllFunctions();
		void EnableFunctions(params string[] functionsNames);
		void DisableFunctions(params string[] functionsNames);
		void HideFunctions(string[] functionsNames);
		void ShowFunctions(string[] functionsNames);
		/// <summary>
		/// A state is addressed by model id, function model id and attribute path.
		/// </summary>
		void ChangeFunctionState(string modelId, string functionModelId, string attributePath, string newState);
		object GetFunctionState(string modelId, string functionModelId, string attributePath);

		bool ExecuteFunctionId(string functionId, IAsynchronousServiceLauncher asynchronousServiceLauncher);
		/// <summary>
		/// This overload also returns the service's result through the out parameter, alongside the
		/// bool.
		/// </summary>
		bool ExecuteFunctionId(string functionId, IAsynchronousServiceLauncher asynchronousServiceLauncher, out ServiceResult serviceResult);

		MsgBt DisplayMessageDialogBox(MsgConf settings, List<string> textLinesList);
		object[] DisplayComplexDialogBox(string panelId, params object[] userData);
		object[] DisplayComplexDialogBoxNoBorder(string panelId, params object[] userData);
		object[] DisplayFileDialogBox(FileDialogSettings fileDialogSettings);

		// The host's functions list, function start and function service id, as XML (see FunctionsManager).
		string GetFunctionsList(string operationPhase);
		/// <summary>
		/// These identify a function by an integer id, unlike the string ids used elsewhere in this
		/// port.
		/// </summary>
		string RequestFunctionExecution(int functionDtmId, string operationPhase);
		string GetFunctionService(int functionDtmId);
	}
}
