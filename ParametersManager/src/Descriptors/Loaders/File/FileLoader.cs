using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using ParametersManager.Descriptors.File;

namespace ParametersManager.Descriptors.Loaders.File
{
	/// <summary>
	/// Loader for a file
	/// </summary>
	internal sealed class FileLoader : Loader
	{
		/// <summary>
		/// Name
		/// </summary>
		public const string _LOADER_NAME = "Files";
		
		
		/// <summary>
		/// Content of file
		/// </summary>
		private List<ReferenceDescription> attributesToRef;

		
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="myLoadingContext">context</param>
		public FileLoader(ILoadingContext myLoadingContext):
			base(_LOADER_NAME, myLoadingContext)
		{
			lock (lockObject)
			{
			}
		}
		
		
		/// <summary>
		/// Charge the description
		/// </summary>
		/// <param name="xmlReader">the reading stream</param>
		/// <returns>The descriptor of the file</returns>
		public FileDescriptor LoadDescription(XmlReader xmlReader)
		{
			lock (lockObject)
			{
				// A fresh list is made on every call, so each File element gets its own content
				// and nothing carries over from the last one.
				attributesToRef = new List<ReferenceDescription>();
				
				// The reader starts before the File element, so one Read moves onto it and lets
				// its attributes be read.
				xmlReader.Read(); // to go to the first file element

				// First of all we only read the info of the file
				string id = xmlReader.GetAttribute("nameId");
				// The name and version are read before moving on, because once the reader goes
				// deeper the File element's attributes can no longer be reached.
				string version = xmlReader.GetAttribute("version");
				
				// Then we are in a file element -> pass to one element deeper
				while (xmlReader.Read())
				{
					if (xmlReader.IsStartElement())
					{
						// Element names are matched exactly and are case-sensitive.
						switch (xmlReader.Name)
						{
							case "Attribute":
								// Each child is handed over as its own subtree, so its parser
								// cannot read past the end of that element.
								ParseAttributeElement(xmlReader.ReadSubtree());
								break;
							
							case "Group":
								ParseGroupElement(xmlReader.ReadSubtree());
								break;
							
							case "Configuration":
								ParseConfElement(xmlReader.ReadSubtree());
								break;

							default:
								// In release builds an unknown element is skipped and adds nothing
								// to the file.
								Debug.Fail("Unexpected file element.");
								break;
						}	
					}
				}

				// The descriptions keep the order in which their elements appear, which is the
				// order the file's content will follow.
				return new FileDescriptor(id, version, attributesToRef);
			}
		}

		
		/// <summary>
		/// To parse an Attribute element into the file
		/// </summary>
		/// <param name="attributeReader">The reading stream</param>
		private void ParseAttributeElement(XmlReader attributeReader)
		{
			// This Read moves the subtree reader onto the element itself so that its attributes
			// can be read.
			attributeReader.Read();
			
			string fullPath = attributeReader.GetAttribute("fullPath");
			// A missing "fullPath" is caught only in debug builds. In release a null path is
			// stored and fails later, when it is resolved.
			Debug.Assert(fullPath != null);
			
			AttributeDescription desc = new AttributeDescription(fullPath);
			attributesToRef.Add(desc);
		}
		
		
		/// <summary>
		/// To parse a Group element into the file
		/// </summary>
		/// <param name="groupReader">The reading stream</param>
		private void ParseGroupElement(XmlReader groupReader)
		{
			// The same pattern as for attributes: position on the element, then read "fullPath".
			groupReader.Read();
			
			string fullPath = groupReader.GetAttribute("fullPath");
			Debug.Assert(fullPath != null);
			
			GroupDescription desc = new GroupDescription(fullPath);
			attributesToRef.Add(desc);
		}
		
		
		/// <summary>
		/// To parse a Configuration element into the file
		/// </summary>
		/// <param name="confReader">The reading stream</param>
		private void ParseConfElement(XmlReader confReader)
		{
			// The same pattern as for attributes: position on the element, then read "fullPath".
			confReader.Read();
			
			string fullPath = confReader.GetAttribute("fullPath");
			Debug.Assert(fullPath != null);
			
			ConfigurationDescription desc = new ConfigurationDescription(fullPath);
			attributesToRef.Add(desc);
		}
	}
}
