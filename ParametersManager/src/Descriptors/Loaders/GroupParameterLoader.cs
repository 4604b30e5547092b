/*
 * Matches Parameter elements inside a group and reads localId as the item id and fullPath as the
 * path; GroupBaseLoader uses these to add either a parameter or a link.
 */
using System.Xml;

namespace ParametersManager.Descriptors.Loaders
{
	internal sealed class GroupParameterLoader : Loader
	{
		#region Constants

		public const string _LOADER_NAME = "GroupParameter";

		private const string _XML_PARAMETER_FULL_PATH_ATTRIBUTE_NAME = "fullPath";

		private const string _XML_PARAMETER_ID_ATTRIBUTE_NAME = "localId";

		private const string _XML_PARAMETER_NODE_NAME = "Parameter";

		#endregion Constants

		public GroupParameterLoader(ILoadingContext myLoadingContext)
			: base(_LOADER_NAME, myLoadingContext)
		{
			lock (lockObject)
			{
				LoaderXmlNodeName = _XML_PARAMETER_NODE_NAME;
				ItemXmlAttributeName = _XML_PARAMETER_ID_ATTRIBUTE_NAME;
			}
		}

		/// <summary>
		/// Returns null when the attribute is absent or the reader is not on a Parameter element.
		/// </summary>
		public string ReadFullPath(XmlReader xmlReader)
		{
			lock (lockObject)
			{
				return ReadAttributeValue(_XML_PARAMETER_FULL_PATH_ATTRIBUTE_NAME, xmlReader);
			}
		}

	} // class GroupParameterLoader {...
}
