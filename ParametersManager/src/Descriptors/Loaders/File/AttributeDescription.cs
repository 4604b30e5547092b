using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Model;

namespace ParametersManager.Descriptors.Loaders.File
{
	/// <summary>
	/// A description referencing an attribute
	/// </summary>
	internal sealed class AttributeDescription : ReferenceDescription
	{
		/// <summary>
		/// full path to attribute
		/// </summary>
		private string fullPath;

		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="attributePath">full path</param>
		public AttributeDescription(string attributePath)
		{
			// The path is stored as written in the file description and is resolved only later, in
			// CreateNew, against whatever model is passed in.
			lock (lockObject)
			{
				fullPath = attributePath;
			}
		}

		
		/// <summary>
		/// To instantiate a new <see cref="FileContentElement"/> with the described attribute
		/// </summary>
		/// <param name="model">current model</param>
		/// <returns>All the <see cref="FileContentElement"/> concerned</returns>
		public override IEnumerable<FileContentElement> CreateNew(IModel model)
		{
			lock (lockObject)
			{
				// The path must lead to an attribute. A child of any other kind makes the cast
				// throw InvalidCastException.
				IAttribute attribute = (IAttribute)model.GetChild(fullPath);

				// A single attribute entry belongs to neither a group nor a configuration, so both
				// owner arguments are null.
				FileContentElement content = new FileContentElement(attribute, null, null);

				List<FileContentElement> result = new List<FileContentElement>();
				// The result always holds exactly one entry, so callers can handle every
				// description kind the same way.
				result.Add(content);

				return result;
			}
		}
	}
}
