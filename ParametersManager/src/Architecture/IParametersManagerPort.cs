/*
 * Port of a parameters manager. Other bricks read its models, elements and attributes by id or
 * full path, load and unload models, save their data, and obtain the operations and constant
 * attributes that dependency rules evaluate. Events announce added or removed types and loaded
 * models.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ParametersManager.Operations;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;

namespace ParametersManager.Architecture
{
	/// <summary>
	/// The "ParametersManager" port: the models of a parameters manager, their elements and
	/// data, and the operations and constants that dependency rules use.
	/// </summary>
	public interface IParametersManagerPort : IFunctionalPort
	{
		string PMId { get; }

		IList<string> SupportedTypes { get; }

		IList<OperationSignature> SupportedOperations { get; }

		event SupportedTypesHandler TypesAdded;

		event SupportedTypesHandler TypesRemoved;

		event ModelLoadedHandler ModelLoaded;

		IAttribute GetAttribute(string fullPath);

		IAttribute BuildConstantAttribute(string value, string typeId);

		IOperation GetOperation(OperationSignature operationSignature);

		IList<IModel> GetModels();

		IModel GetModel(string modelId);

		IElement GetElement(string elementFullPath);

		void LoadModelsFromFiles(IList<string> modelFilePathsList, IList<string> modelDataBuffersList);

		void LoadModelFromResource(string modelBuffer, string modelDataBuffer);

		/// <summary>
		/// Overload that names the model by a module id and a file path instead of passing its
		/// buffer.
		/// </summary>
		void LoadModelFromResource(string moduleId, string modelFilePath, string modelDataBuffer);

		void UnloadModel(string modelId);

		string SaveModelData(string modelId);
	}
}
