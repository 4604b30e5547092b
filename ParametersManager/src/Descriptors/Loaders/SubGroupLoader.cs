namespace ParametersManager.Descriptors.Loaders
{
	/// <summary>
	/// Sub-group loader class.
	/// </summary>
	internal sealed class SubGroupLoader : Loader
	{
		/// <summary>
		/// Loader name.
		/// </summary>
		public const string _LOADER_NAME = "SubGroup";

		/// <summary>
		/// The Xml attribute corresponding to the identifier.
		/// </summary>
		private const string _XML_SUB_GROUP_ID_ATTRIBUTE_NAME = "groupId";

		/// <summary>
		/// The Xml node sub group name.
		/// </summary>
		private const string _XML_SUB_GROUP_NODE_NAME = "SubGroup";


		/// <summary>
		/// Initializes a new instance of the SubGroupLoader class.
		/// </summary>
		/// <param name="myLoadingContext">The loading context.</param>
		public SubGroupLoader(ILoadingContext myLoadingContext) :
			base(_LOADER_NAME, myLoadingContext)
		{
			// The base Loader finds its XML element by LoaderXmlNodeName and reads each item's
			// identifier from ItemXmlAttributeName, so both are set while the lock is held.
			lock (lockObject)
			{
				// Sub-group elements are matched by the tag "SubGroup", and their identifier comes
				// from the "groupId" attribute.
				LoaderXmlNodeName = _XML_SUB_GROUP_NODE_NAME;
				ItemXmlAttributeName = _XML_SUB_GROUP_ID_ATTRIBUTE_NAME;
			}
		}
	}
}
