#region Using Directives

using System;
using System.Diagnostics;
using System.Globalization;


using ParametersManager.Valorizations;


#region SecurityControl


#endregion

#endregion

namespace ParametersManager.Descriptors.RemoteAccess
{
	/// <summary> Description de liens à des donnée distante. </summary>
	public sealed class ExternalLinkDataRemote : ExternalLinkData
	{
		#region Private Attributes

		private readonly string domainId;
		private readonly string remotePath;

		#endregion

		#region Public Constructors

		/// <summary> Constructeur d'un objet ExternalLinkDataRemote. </summary>
		/// <param name="myFullRemotePath"> chemin complet (incluant le domaine) vers la donnée que l'on cherche à désigner. </param>
		public ExternalLinkDataRemote(string myFullRemotePath)
			:
			base(LinkType.Remote)
		{
			lock (this)
			{
				// The null check exists only in debug builds; in release a null path fails later
				// inside ElementPath.
				Debug.Assert(myFullRemotePath != null, String.Format(CultureInfo.InvariantCulture, _DebugErrorMsgNullArgumentNotAllowed, GetType().FullName, ExternalLinkDataRemote._FunctionNameExternalLinkDataRemote, ExternalLinkDataRemote._ParameterNameMyFullRemotePath));

				string firstPathElementType = ElementPath._GetFirstElementType(myFullRemotePath);
				// Only a path whose first node is a domain ("DMN") is split into domain id and
				// path relative to that domain.
				bool isDomainPath = firstPathElementType.Equals("DMN");
				if (isDomainPath == true)
				{
					domainId = ElementPath._GetFirstElementId(myFullRemotePath);
					remotePath = ElementPath._RemoveFirstNode(myFullRemotePath);
				}
				else
				{
					// In release builds the object is still created with domainId and remotePath
					// both null, and GetEquals then throws.
					Debug.Fail(String.Format(CultureInfo.InvariantCulture, _DebugErrorMsgInvalidPathNoDomainFound, GetType().FullName, ExternalLinkDataRemote._FunctionNameExternalLinkDataRemote, myFullRemotePath));
				}
			}
		}

		#endregion
		
		#region Public Properties

		/// <summary> Retourne le chemin vers la donnée distante définie par l'objet en cours. </summary>
		/// <returns> Une chaîne de caractères. </returns>
		public string RemotePath
		{
			get
			{
				lock (this)
				{
					return remotePath;
				}
			}
		}

		/// <summary> Retourne l'identifiant du domaine contenant la donnée définie par l'objet en cours. </summary>
		/// <returns> Une chaîne de caractères. </returns>
		public string DomainId
		{
			get
			{
				lock (this)
				{
					return domainId;
				}
			}
		}

		#endregion

		#region Public Methods

		/// <summary> Retourne un booléen précisant si les deux objets représentent le même lien distant. </summary>
		/// <returns> Un booléen. </returns>
		public override bool GetEquals(object obj)
		{
			if (!(obj is ExternalLinkDataRemote))
				return false;
			// Two remote links are equal only if both the domain and the path relative to it match
			// exactly.
			if (!this.domainId.Equals(((ExternalLinkDataRemote)obj).DomainId))
				return false;
			return this.remotePath.Equals(((ExternalLinkDataRemote)obj).remotePath);
		}

		#endregion

		#region Private Constants

		private const string _DebugErrorMsgNullArgumentNotAllowed = "{0}-{1} : argument \"{2}\" must not be null.";

		private const string _FunctionNameExternalLinkDataRemote = "ExternalLinkDataRemote";

		private const string _ParameterNameMyFullRemotePath = "myFullRemotePath";

		private const string _DebugErrorMsgInvalidPathNoDomainFound = "{0}-{1} : no domain id found in the path \"{2}\".";

		#endregion
	}
}
