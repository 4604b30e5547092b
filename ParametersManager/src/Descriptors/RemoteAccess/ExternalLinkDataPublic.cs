#region Using Directives



using ParametersManager.Valorizations;


#region SecurityControl


#endregion

#endregion

namespace ParametersManager.Descriptors.RemoteAccess
{
	/// <summary> Description de liens à des donnée distante publiées. </summary>
	internal sealed class ExternalLinkDataPublic : ExternalLinkData
	{
		#region Private Attributes

		private readonly string publishedPath;
		private readonly string publishedFullPath;

		#endregion

		#region Internal Constructors

		/// <summary> Constructeur d'un objet ExternalLinkDataPublic. </summary>
		/// <param name="myDomainId"> identifiant du domaine contenant la donnée que l'on cherche à désigner. </param>
		/// <param name="myPublishedPath"> chemin publié de la donnée que l'on cherche à désigner. </param>
		public ExternalLinkDataPublic(string myDomainId, string myPublishedPath)
			:
			base(LinkType.Public)
		{
			lock (this)
			{
				publishedPath = myPublishedPath;
				// The full path is the domain node followed by the published path; equality
				// between public links compares only this full path.
				string baseFullPath = ElementPath._CreateNode("DMN", myDomainId);
				publishedFullPath = ElementPath._ConcatenatePaths(baseFullPath, publishedPath);
			}
		}

		#endregion

		#region Internal Properties

		/// <summary> Retourne le chemin publié vers la donnée partagée. </summary>
		/// <returns> Une chaîne de caractères. </returns>
		public string PublishedPath
		{
			get
			{
				lock (this)
				{
					return publishedPath;
				}
			}
		}

		/// <summary> Retourne le chemin complet et publié vers la donnée partagée. </summary>
		/// <returns> Une chaîne de caractères. </returns>
		public string PublishedFullPath
		{
			get
			{
				lock (this)
				{
					return publishedFullPath;
				}
			}
		}

		#endregion

		#region Public Methods

		/// <summary> Retourne un booléen précisant si les deux objets représentent le même lien distant. </summary>
		/// <returns> Un booléen. </returns>
		public override bool GetEquals(object obj)
		{
			if (!(obj is ExternalLinkDataPublic))
				return false;
			// Comparison is ordinal and case-sensitive on the full path; throws if the path could
			// not be built and is null.
			return publishedFullPath.Equals(((ExternalLinkDataPublic)obj).PublishedFullPath);
		}

		#endregion
	}
}
