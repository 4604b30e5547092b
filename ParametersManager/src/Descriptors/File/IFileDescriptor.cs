using System.Collections.Generic;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Loaders.File;

namespace ParametersManager.Descriptors.File
{
	/// <summary>
	/// Describes a file of a model: its name, version and the elements it holds.
	/// </summary>
	public interface IFileDescriptor : IAttributeSetDescriptor
	{
		string GetName();

		string GetVersion();

		IEnumerable<ReferenceDescription> GetContent();
	}
}
