using System.Collections.Generic;
using System.IO;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Loaders.File;

namespace ParametersManager.Descriptors.File
{
	/// <summary>
	/// Implementation of <see cref="IFileDescriptor"/>.
	/// </summary>
	internal sealed class FileDescriptor : AttributeSetDescriptor, IFileDescriptor
	{
		/// <summary>
		/// Version associated to this file descriptor
		/// </summary>
		private string version;
		
		
		/// <summary>
		/// Content description : files are describe only here !
		/// </summary>
		private IEnumerable<ReferenceDescription> contentDescription;


		/// <summary>
		/// Initializes a new instance of <see cref="FileDescriptor"/> class.
		/// </summary>
		/// <param name="id">Full path of the descriptor.</param>
		/// <param name="version">The version for this file</param>
		/// <param name="contentDescription">The list of descriptions</param>
		public FileDescriptor(string id, string version, IEnumerable<ReferenceDescription> contentDescription) : base(id, null)
		{
			// The parent is null: a file descriptor sits outside the descriptor tree and is found
			// by its name and version.
			lock (this)
			{
				this.version = version;
				// The sequence is kept as passed in, not copied, so it is the same list the loader
				// filled.
				this.contentDescription = contentDescription;
			}
		}

		
		/// <summary>
		/// Give the description of file content!
		/// </summary>
		/// <returns>description</returns>
		public IEnumerable<ReferenceDescription> GetContent()
		{
			lock (this)
			{
				return contentDescription;
			}
		}

		
		/// <summary>
		/// Give the id to this file descriptor
		/// </summary>
		/// <returns>the id of file</returns>
		public string GetName()
		{
			lock (this)
			{
				// The file's name is the descriptor's Id, which is the "nameId" attribute of the
				// File element.
				return Id;
			}
		}


		/// <summary>
		/// Give the version to file descriptor
		/// </summary>
		/// <returns>the version of file</returns>
		public string GetVersion()
		{
			lock (this)
			{
				return version;
			}
		}
	}
}
