namespace ParametersManager.Descriptors.Loaders
{
	/// <summary>
	/// Class to load a <see cref="Valorizations.Templates.TemplateAttribute"/> in the library.
	/// </summary>
	internal sealed class TemplateAttributeLoader : AttributeBaseLoader
	{
		/// <summary>
		/// Loader name.
		/// </summary>
		public const string _LOADER_NAME = "TemplateAttribute";

		/// <summary>
		/// The xml node corresponding to an attribute.
		/// </summary>
		private const string _XML_ATTRIBUTE_NODE_NAME = "Template";
	
		/// <summary>
		/// Initializes a new instance of the TemplateAttributeLoader class.
		/// </summary>
		/// <param name="myLoadingContext">Loading context</param>
		public TemplateAttributeLoader(ILoadingContext myLoadingContext) :
			base(_LOADER_NAME, myLoadingContext)
		{
			// Template attribute, configuration, group and parameter loaders all look for the same
			// tag, "Template". Which loader runs decides the kind of item.
			lock (lockObject)
			{
				// Only the node name is set here; the attribute that holds the identifier is left
				// to AttributeBaseLoader.
				LoaderXmlNodeName = _XML_ATTRIBUTE_NODE_NAME;
			}
		}
	}
}
