using System.Collections.Generic;

namespace ParametersManager.Valorizations.Files
{
	/// <summary>
	/// The content of a model file, encoded to bytes and written back by its encoder.
	/// </summary>
	public interface IFileContent
	{
		void AddContentElement(FileContentElement elementToAdd);

		void AddContentElements(IEnumerable<FileContentElement> elements);

		void SetFileEncoder(FileEncoder fileEncoder);

		byte[] EncodeFileContent();

		bool SetFileContent(byte[] content);
	}
}
