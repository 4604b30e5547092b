/*
 * Matches elements named Group and keeps the base class's id attribute and child handling.
 */
namespace ParametersManager.Descriptors.Loaders
{
	internal sealed class GroupLoader : GroupBaseLoader
	{
		#region Constants

		public const string _LOADER_NAME = "Group";

		private const string _XML_GROUP_NODE_NAME = "Group";

		#endregion Constants

		public GroupLoader(ILoadingContext myLoadingContext)
			: base(_LOADER_NAME, myLoadingContext)
		{
			lock (lockObject)
			{
				LoaderXmlNodeName = _XML_GROUP_NODE_NAME;
			}
		}

	} // class GroupLoader {...
}
