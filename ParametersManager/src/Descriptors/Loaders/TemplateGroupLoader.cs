namespace ParametersManager.Descriptors.Loaders
{
	/// <summary>
	/// Class to load a template group in the library.
	/// </summary>
	internal sealed class TemplateGroupLoader : GroupBaseLoader
	{
		/// <summary>
		/// Loader name.
		/// </summary>
		public const string _LOADER_NAME = "TemplateGroup";

		/// <summary>
		/// The xml node corresponding to a template group.
		/// </summary>
		private const string _XML_GROUP_NODE_NAME = "Template";
	
		/// <summary>
		/// Initializes a new instance of the TemplateGroupLoader class.
		/// </summary>
		/// <param name="myLoadingContext">Loading context</param>
		public TemplateGroupLoader(ILoadingContext myLoadingContext) :
			base(_LOADER_NAME, myLoadingContext)
		{
			// The "Template" tag is shared with the other template loaders, and GroupBaseLoader
			// does the rest of the reading.
			lock (lockObject)
			{
				LoaderXmlNodeName = _XML_GROUP_NODE_NAME;
			}
		}
	}
}
