using System.Collections.Generic;

namespace ParametersManager.Descriptors.File
{
	/// <summary>
	/// Class which will contains all file descriptors
	/// </summary>
	internal sealed class FileDescriptors : List <IFileDescriptor>
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public FileDescriptors()
		{
		}
	}
}
