#region Using Directives

using System.Xml;


using ParametersManager.Descriptors.Attributes;
           
#region SecurityControl


#endregion

#endregion
                             
namespace ParametersManager.Descriptors.Loaders
{
	/// <summary> Loader chargé de l'obtention de liens vers des attributs d'un fichier XML. </summary>
	internal sealed class AttributeLinkLoader : Loader
	{
		#region Public Constructors

		/// <summary> Constructeur du loader de liens vers des attributs. </summary>
		/// <param name="myLoadingContext"> le contexte de chargement du fichier. </param>
		public AttributeLinkLoader(ILoadingContext myLoadingContext)
			: base(_LOADER_NAME, myLoadingContext)
		{
			lock (lockObject)
			{
				// Items of this loader are identified by their "localId" XML attribute, read from
				// "LinkToAttribute" nodes.
				ItemXmlAttributeName = _XML_ATTRIBUTE_LOCALID_ATTRIBUTE_NAME;
				LoaderXmlNodeName = _XML_ATTRIBUTE_NODE_NAME;
			}
		}

		#endregion

		#region Public Constants

		public const string _LOADER_NAME = "AttributeLink";

		#endregion

		#region Private Constants

		private const string _XML_ATTRIBUTE_LOCALID_ATTRIBUTE_NAME = "localId";

		private const string _XML_ATTRIBUTE_PATH_ATTRIBUTE_NAME = "path";
		
		private const string _XML_ATTRIBUTE_NODE_NAME = "LinkToAttribute";

		#endregion

		#region Public Methods

		/// <summary> Lit l'attribut XML contenant le chemin au noeud courant et retourne sa valeur. </summary>
		/// <returns> La valeur de l'attribut, ou bien null s'il n'existe pas dans le noeud courant. </returns>
		/// <param name="xmlReader">Le fichier xml parcouru par le loader.</param>
		public string ReadPath(XmlReader xmlReader)
		{
			lock (lockObject)
			{
				// The path is not validated here; callers receive it exactly as written in the
				// file.
				return ReadAttributeValue(_XML_ATTRIBUTE_PATH_ATTRIBUTE_NAME, xmlReader);
			}
		}

		#endregion
	}
}
