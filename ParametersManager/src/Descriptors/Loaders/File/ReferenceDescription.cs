using System.Collections.Generic;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Model;

namespace ParametersManager.Descriptors.Loaders.File
{
	/// <summary>
	/// This is the base for a file content reference. It holds a path and turns it into file
	/// entries only when given a model, so one description can be reused across models.
	/// </summary>
	public abstract class ReferenceDescription
	{
		/// <summary>
		/// lock to protect the class when it is using in a multi-threading context.
		/// </summary>
		protected object lockObject = new object();
	
		/// <summary>
		/// To instantiate a new <see cref="FileContentElement"/> described by this class
		/// </summary>
		/// <param name="model">current model</param>
		/// <returns>All the <see cref="FileContentElement"/> concerned</returns>
		public abstract IEnumerable<FileContentElement> CreateNew(IModel model);
	}
}
