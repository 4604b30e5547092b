namespace ParametersManager.Architecture
{
	#region Using

	using System.Collections.Generic;
	using ArchitectureLayer.Architecture;
	using ParametersManager.Descriptors.Model;
	using ParametersManager.Operations;
	using ParametersManager.Valorizations;
	using ParametersManager.Valorizations.Attributes;
	using ParametersManager.Valorizations.Model;

	#endregion

	/// <summary>
	/// This class implements the IParametersManagerPort interface.
	/// It also publish events to warn the register of the need
	/// to update the possible values of the attributes hosted
	/// by the register.
	/// </summary>
	public class ParametersManagerPort : FunctionalPort, IParametersManagerPort
	{
		#region Private properties

		/// <summary>
		/// Every request below is passed on to this brick unchanged.
		/// </summary>
		private readonly ParametersManagerBrick parametersManagerBrick;

		#endregion

		#region Public constructors

		public ParametersManagerPort(
			ParametersManagerBrick myParametersManagerBrick,
			IArchitectureElement myPortOwner)
			: base(myPortOwner)
		{
			this.parametersManagerBrick = myParametersManagerBrick;
		}

		#endregion

		#region IParametersManagerPort implementation

		/// <summary>
		/// Parameters manager's brick id.
		/// </summary>
		public string PMId
		{
			get
			{
				return parametersManagerBrick.FullId;
			}
		}

		/// <summary>
		/// The list of the supported data types.
		/// </summary>
		public IList<string> SupportedTypes
		{
			get
			{
				return parametersManagerBrick.SupportedDataTypes;
			}
		}

		/// <summary>
		/// Retrieves the attribute (AttributeDescriptor) matching to the
		/// given path.
		/// </summary>
		/// <param name="fullPath">
		/// The full path of the desired attribute 
		/// (like "Model1.FloatAtt1").
		/// </param>
		/// <returns>
		/// The attribute found in the model containing the attribute
		/// descriptor.
		/// </returns>
		public IAttribute GetAttribute(string fullPath)
		{
			// Returns null when the path is unknown or names an element that is not an attribute.
			return parametersManagerBrick.GetElement(fullPath) as IAttribute;
		}

		/// <summary>
		/// Build a constant attribute from a value and a type.
		/// </summary>
		/// <param name="value">
		/// The initial value expressed as a string.
		/// </param>
		/// <param name="typeId">
		/// Type of the attribute to build.
		/// </param>
		/// <returns>
		/// The built attribute.
		/// </returns>
		public IAttribute BuildConstantAttribute(string value, string typeId)
		{
			return parametersManagerBrick.BuildConstantAttribute(value, typeId);
		}

		/// <summary>
		/// Get an operation.
		/// </summary>
		/// <param name="operationSignature">
		/// Operation signature.
		/// </param>
		/// <returns>
		/// Operation, can be null.
		/// </returns>
		public IOperation GetOperation(OperationSignature operationSignature)
		{
			return parametersManagerBrick.GetOperation(operationSignature);
		}

		/// <summary>
		/// Get the supported operations.
		/// </summary>
		/// <returns>
		/// The supported operations signature.
		/// </returns>
		public IList<OperationSignature> SupportedOperations
		{
			get
			{
				return parametersManagerBrick.GetSupportedOperations();
			}
		}

		/// <summary>
		/// Retrieves the loaded model descriptors.
		/// </summary>
		/// <returns>
		/// The list of all the model descriptors.
		/// </returns>
		public IList<IModelDescriptor> GetModelDescriptors()
		{
			return parametersManagerBrick.GetModelDescriptors();
		}

		/// <summary>
		/// Retrieves a model descriptor in particular.
		/// </summary>
		/// <param name="modelId">
		/// Id of the model descriptor to get.
		/// </param>
		/// <returns>
		/// The model descriptor.
		/// </returns>
		public IModelDescriptor GetModelDescriptor(string modelId)
		{
			return parametersManagerBrick.GetModelDescriptor(modelId);
		}

		/// <summary>
		/// Retrieves the loaded models.
		/// </summary>
		/// <returns>
		/// The list of all the loaded models.
		/// </returns>
		public IList<IModel> GetModels()
		{
			return parametersManagerBrick.GetModels();
		}

		/// <summary>
		/// Retrieves a model in particular.
		/// </summary>
		/// <param name="modelId">
		/// Id of the model to get.
		/// </param>
		/// <returns>
		/// The model.
		/// </returns>
		public IModel GetModel(string modelId)
		{
			return parametersManagerBrick.GetModel(modelId);
		}

		/// <summary>
		/// Retrieves an element in particular.
		/// </summary>
		/// <param name="elementFullPath">
		/// Path of the element to get.
		/// </param>
		/// <returns>
		/// The element.
		/// </returns>
		public IElement GetElement(string elementFullPath)
		{
			return parametersManagerBrick.GetElement(elementFullPath);
		}

		/// <summary>
		/// The two lists are forwarded as given; how they pair up is left to the brick.
		/// </summary>
		public void LoadModelsFromFiles(IList<string> modelFilePathsList, IList<string> modelDataBuffersList)
		{
			parametersManagerBrick.LoadModelsFromFiles(modelFilePathsList, modelDataBuffersList);
		}

		/// <summary>
		/// Creates the loaded model from the xml buffer passed
		/// in parameters.
		/// </summary>
		/// <param name="modelBuffer">
		/// The xml buffer containing the model.
		/// </param>
		/// <param name="modelDataBuffer">
		/// The buffer containing the model data.
		/// </param>
		public void LoadModelFromResource(string modelBuffer, string modelDataBuffer)
		{
			parametersManagerBrick.LoadModelFromResource(modelBuffer, modelDataBuffer);
		}

		/// <summary>
		/// Creates the loaded model of a module.
		/// </summary>
		/// <param name="moduleId">
		/// Id of the module.
		/// </param>
		/// <param name="modelFilePath">
		/// Path of the model file.
		/// </param>
		/// <param name="modelDataBuffer">
		/// The buffer containing the model data.
		/// </param>
		public void LoadModelFromResource(string moduleId, string modelFilePath, string modelDataBuffer)
		{
			parametersManagerBrick.LoadModelFromResource(moduleId, modelFilePath, modelDataBuffer);
		}

		/// <summary>
		/// Forwarded to the brick; what happens for an unknown id depends on it.
		/// </summary>
		public void UnloadModel(string modelId)
		{
			parametersManagerBrick.UnloadModel(modelId);
		}

		/// <summary>
		/// Export the data of a model.
		/// </summary>
		/// <param name="modelId">
		/// Id of the model to export
		/// </param>
		/// <returns>
		/// The serialization of a model.
		/// </returns>
		public string SaveModelData(string modelId)
		{
			// The port's SaveModelData maps to the brick's SaveModelDatas.
			return parametersManagerBrick.SaveModelDatas(modelId);
		}

		#endregion

		/// <summary>
		/// This event warns the listeners of types addition.
		/// </summary>
		public event SupportedTypesHandler TypesAdded;

		/// <summary>
		/// This event warns the listeners of the
		/// removal of types from
		/// the parameters manager.
		/// </summary>
		public event SupportedTypesHandler TypesRemoved;

		/// <summary>
		/// Method called by the port when the addition of data types
		/// occurs.
		/// </summary>
		/// <param name="addedDataTypesList">
		/// The list of the newly added data types.
		/// </param>
		public void NotifyAddedTypes(IList<string> addedDataTypesList)
		{
			// Listeners are optional; with none, the notification is dropped.
			if (TypesAdded != null)
			{
				TypesAdded(this, addedDataTypesList);
			}
		}

		/// <summary>
		/// Method called by the port when the removal of data types
		/// occurs.
		/// </summary>
		/// <param name="removedDataTypesList">
		/// The list of the data types removed.
		/// </param>
		public void NotifyRemovedTypes(IList<string> removedDataTypesList)
		{
			if (TypesRemoved != null)
			{
				TypesRemoved(this, removedDataTypesList);
			}
		}

		/// <summary>
		/// Detaching the releasing handlers here means NotifyReleasing must be called before
		/// release to reach them.
		/// </summary>
		protected override void DoRelease()
		{
			ParametersManagerReleasing = null;
		}

		/// <summary>
		/// This event warns the listeners of models loaded,
		/// typically by the cache register to unserialize its cache.
		/// </summary>
		public event ModelLoadedHandler ModelLoaded;

		/// <summary>
		/// Method called by the port when a model
		/// is loaded, typically used by the cache register
		/// to unserialize its cache.
		/// </summary>
		/// <param name="model">
		/// The newly loaded model.
		/// </param>
		public void NotifyModelLoaded(IModel model)
		{
			if (ModelLoaded != null)
			{
				ModelLoaded(this, model);
			}
		}

		/// <summary>
		/// Tells listeners the parameters manager is going away while the port is still usable.
		/// </summary>
		public void NotifyReleasing()
		{
			if (ParametersManagerReleasing != null)
			{
				ParametersManagerReleasing(this);
			}
		}

		public event ParametersManagerReleasingHandler ParametersManagerReleasing;
	}
}
