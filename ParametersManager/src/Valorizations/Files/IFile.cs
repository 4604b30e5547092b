using System.Collections.Generic;

namespace ParametersManager.Valorizations.Files
{
	/// <summary>
	/// A file of a model: its name, version and content elements.
	/// </summary>
	public interface IFile
	{
		string GetName();

		string GetVersion();

		IList<FileContentElement> GetContent();
	}
}
