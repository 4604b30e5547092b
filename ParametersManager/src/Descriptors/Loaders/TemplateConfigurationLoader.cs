namespace ParametersManager.Descriptors.Loaders
{
	/// <summary>
	/// Class to load a template configuration in the library.
	/// </summary>
	internal sealed class TemplateConfigurationLoader : ConfigurationBaseLoader
	{
		/// <summary>
		/// Loader name.
		/// </summary>
		public const string _LOADER_NAME = "TemplateConfiguration";

		/// <summary>
		/// The xml node corresponding to a template configuration.
		/// </summary>
		private const string _XML_CONFIGURATION_NODE_NAME = "Template";
	
		/// <summary>
		/// Initializes a new instance of the TemplateConfigurationLoader class.
		/// </summary>
		/// <param name="myLoadingContext">Loading context</param>
		public TemplateConfigurationLoader(ILoadingContext myLoadingContext) :
			base(_LOADER_NAME, myLoadingContext)
		{
			// This uses the same "Template" tag as the other template loaders, so the surrounding
			// context tells a configuration template apart from the others.
			lock (lockObject)
			{
				// Only the node name is set; everything else about reading a configuration comes
				// from ConfigurationBaseLoader.
				LoaderXmlNodeName = _XML_CONFIGURATION_NODE_NAME;
			}
		}
	}
}
