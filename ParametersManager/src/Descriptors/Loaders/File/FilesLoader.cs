using System.Diagnostics;
using System.Xml;
using ParametersManager.Descriptors.File;


namespace ParametersManager.Descriptors.Loaders.File
{
	/// <summary>
	/// Loader for <see cref="FileDescriptor"/>
	/// </summary>
	internal sealed class FilesLoader : Loader
	{
		/// <summary>
		/// Name of loader.
		/// </summary>
		public const string _LOADER_NAME = "Files";
		
			
		/// <summary>
		/// Xml node root of Files.
		/// </summary>
		private const string ROOT_ELEMENT = "Files";
		
		
		/// <summary>
		/// Specific loader for a file
		/// </summary>
		private FileLoader fileLoader;
		
	
		/// <summary>
		/// Initializes a new instance of <see cref="FilesLoader"/> class.
		/// </summary>
		/// <param name="loadingContext">Associated loading context.</param>
		public FilesLoader(ILoadingContext loadingContext) : 
			base(_LOADER_NAME, loadingContext)
		{
			// This is the root element that LoadFiles moves back to if the reader is somewhere
			// else.
			lock (lockObject)
			{
				LoaderXmlNodeName = ROOT_ELEMENT;
			}
		}

		
		/// <summary>
		/// Process the Files area
		/// </summary>
		/// <param name="filesReader">the reader</param>
		public void LoadFiles(XmlReader filesReader)
		{
			lock(lockObject)
			{
				FileDescriptor descriptor;
				
				// if defined we are out of the Files element -> back to it
				if (filesReader.Name != ROOT_ELEMENT)
  				{
					// Everything before the first "Files" element is skipped. If there is no such
					// element, the reader ends up at end of file and no files are loaded.
					bool success = filesReader.ReadToFollowing(ROOT_ELEMENT);
					Debug.Assert(success);
  				}

  				// scan all files and charge them.
				while (filesReader.ReadToFollowing("File"))
				{
					// Each file gets a new FileLoader, so no state is carried from one file to the
					// next.
					fileLoader = new FileLoader(Context);
					descriptor = fileLoader.LoadDescription(filesReader.ReadSubtree());
					
					// A descriptor is added for every File element, even when it has no content.
					Context.ModelDescriptor.AddFileDescriptor(descriptor);
				}
			}
		}
	}
}
