using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Files;
using Tools.Collection;
using ArchitectureLayer.Architecture.Shared;
using Tools.Xml;

namespace ParametersManager.Descriptors.File
{
	/// <summary>
	/// The file converter manager is used to manage the class which can write several type of files
	/// </summary>
	public class FileConverterManager
	{
		/// <summary>
		/// lock to protect the class when it is using in a multi-threading context.
		/// </summary>
		protected object lockObject = new object();

		/// <summary>
		/// All the file encoders identied by the file name and the file version.
		/// </summary>
		private readonly DoubleDictionnary<string, string, FileEncoder> fileEncoders;


		/// <summary>
		/// Constructor
		/// </summary>
		public FileConverterManager()
		{
			// Encoders are keyed by two parts, file name and file version, so each version of the
			// same file can have its own writer.
			lock (lockObject)
			{
				fileEncoders = new DoubleDictionnary<string, string, FileEncoder>();
			}
		}
		
		
		/// <summary>
		/// Initializes the FilesConverterManager.
		/// </summary>
		/// <param name="fileEncodersConfig">The path to the fileEncoders configuration XML file.</param>
		/// <param name="kernel">The kernel object that is using this class</param>
		public void Initialize(string fileEncodersConfig, IKernel kernel)
		{
			lock(lockObject)
			{
				bool strict = false;

				// The configuration file must exist. This is checked only in debug builds.
				Debug.Assert(System.IO.File.Exists(fileEncodersConfig));
				XmlReader xmlReader = Reading.CreateXmlReaderFromFile(fileEncodersConfig, true, true, new string[0]);

				// variables for the xml nodes
				string fileName;
				string fileVersion;
				string relativePath;
				FileEncoder fileEncoder = null;

				// read the configuration File
				while(xmlReader.Read())
				{
					// If we found the start of an encoder element
					if(xmlReader.IsStartElement("Encoder"))
					{
						fileName = xmlReader.GetAttribute("fileName");
						fileVersion = xmlReader.GetAttribute("fileVersion");
						relativePath = xmlReader.GetAttribute("path");
						// The "path" attribute is relative to the kernel's binary folder and is
						// made absolute before the file is loaded.
						relativePath = kernel.GetFullAbsoluteBinPath(relativePath);
						
						Debug.Assert(!string.IsNullOrEmpty(fileName));
						Debug.Assert(!string.IsNullOrEmpty(fileVersion));
						Debug.Assert(!string.IsNullOrEmpty(relativePath));
						Debug.Assert(System.IO.File.Exists(relativePath));
						
						// then adding this encoder
						fileEncoder = (FileEncoder)CsUtils.InstanciateByReflectionFromAbstract(relativePath, typeof(FileEncoder));
						Debug.Assert(fileEncoder != null);
						// The kernel is set on the encoder before it is registered, so it is
						// available the first time the encoder is used.
						fileEncoder.Kernel = kernel;

						fileEncoders.Add(fileName, fileVersion, fileEncoder);
					}
				}
			}
		}


		/// <summary>
		/// Permit to retreive a file encoder from its name and version
		/// </summary>
		/// <param name="fileName">Name of file</param>
		/// <param name="fileVersion">Version of file</param>
		/// <returns>The matching encoder, or <c>null</c> if none is registered.</returns>
		public FileEncoder GetEncoder(string fileName, string fileVersion)
		{
			lock (lockObject)
			{
				// The key existence is checked first, so a name and version pair that is not
				// registered gives null instead of an exception.
				if (fileEncoders.ContainsKeys(fileName, fileVersion))
					return fileEncoders[fileName, fileVersion];
				
				return null;
			}
		}
	}	
}
