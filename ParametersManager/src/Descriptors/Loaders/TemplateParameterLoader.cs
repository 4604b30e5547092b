namespace ParametersManager.Descriptors.Loaders
{
	/// <summary>
	/// Class to load a <see cref="Valorizations.Templates.TemplateParameter"/> in the library.
	/// </summary>
	internal sealed class TemplateParameterLoader : ParameterBaseLoader
	{
		/// <summary>
		/// Loader name.
		/// </summary>
		public const string _LOADER_NAME = "TemplateParameter";

		/// <summary>
		/// The xml node corresponding to a parameter.
		/// </summary>
		private const string _XML_PARAMETER_NODE_NAME = "Template";
	
		/// <summary>
		/// Initializes a new instance of the TemplateParameterLoader class.
		/// </summary>
		/// <param name="myLoadingContext">Loading context</param>
		public TemplateParameterLoader(ILoadingContext myLoadingContext) :
			base(_LOADER_NAME, myLoadingContext)
		{
			// This loader matches the shared "Template" tag. The parameter-specific reading comes
			// from ParameterBaseLoader.
			lock (lockObject)
			{
				// Only the XML node name differs from the base parameter loader.
				LoaderXmlNodeName = _XML_PARAMETER_NODE_NAME;
			}
		}
	}
}
