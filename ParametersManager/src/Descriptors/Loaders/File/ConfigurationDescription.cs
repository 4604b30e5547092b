using System.Collections.Generic;
using System.Diagnostics;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Descriptors.Loaders.File
{
	/// <summary>
	/// A description referencing a configuration
	/// </summary>
	internal sealed class ConfigurationDescription : ReferenceDescription
	{
		/// <summary>
		/// full path to configuration
		/// </summary>
		private string fullPath;

		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="configPath">full path</param>
		public ConfigurationDescription(string configPath)
		{
			// The path is kept as text and resolved only when CreateNew runs.
			lock (lockObject)
			{
				fullPath = configPath;
			}
		}

		
		/// <summary>
		/// To instantiate new <see cref="FileContentElement"/>s with the described configuration
		/// </summary>
		/// <param name="model">current model</param>
		/// <returns>All the <see cref="FileContentElement"/> concerned</returns>
		public override IEnumerable<FileContentElement> CreateNew(IModel model)
		{
			lock (lockObject)
			{
				// The path must lead to a configuration; a child of another kind makes the cast
				// below throw.
				var element = model.GetChild(fullPath);
				var result = new List<FileContentElement>();

				IConfiguration configuration = (IConfiguration)element;
				// A null here means the path matched nothing in the model.
				Debug.Assert(configuration != null);
				
				IAttribute attribute = null;
				FileContentElement content = null;
				// One entry is made per parameter, in the order GetParameters returns them. A
				// configuration with no parameters gives an empty list.
				foreach (IParameter child in configuration.GetParameters())
				{
					// Only each parameter's "Value" attribute is written to the file; its other
					// attributes are left out.
					attribute = child.GetAttribute("Value");
					// The configuration is passed as the third argument, and the group argument is
					// null, so the entry is tied to its configuration.
					content = new FileContentElement(attribute, null, configuration);
					result.Add(content);
				}
				
				return result;
			}
		}
	}
}
