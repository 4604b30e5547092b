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
	public abstract class ExternalLinkData
	{
		#region Public Enumerations

		/// <summary>Type de lien distant. </summary>
		public enum LinkType
		{
			/// <summary>Type de lien non spécifié. </summary>
			None = 0,
			/// <summary>Lien vers une donnée publiée. </summary>
			Public,
			/// <summary>Lien vers un attribut (serveur de distribution). </summary>
			Remote
		}

		#endregion

		#region Private Attributes

		private readonly LinkType linkType;

		#endregion

		#region Protected Constructors

		/// <summary> Constructeur interne d'un objet ExternalLinkData. </summary>
		/// <param name="myLinkType"> type de lien distant spécifié à l'instance en cours. </param>
		protected ExternalLinkData(LinkType myLinkType)
		{
			lock (this)
			{
				// None is checked only in debug builds; in release a None link is created without
				// any error.
				Debug.Assert(myLinkType != LinkType.None, String.Format(CultureInfo.InvariantCulture, ExternalLinkData._DebugErrorMsgLinkTypeNotAllowed, GetType().FullName, ExternalLinkData._FunctionNameExternalLinkData, ExternalLinkData._ParameterNameMyLinkType, myLinkType));
				linkType = myLinkType;
			}
		}

		#endregion
		
		#region Public Properties

		/// <summary> Retourne le type de lien à la donnée distante associée. </summary>
		public LinkType Type
		{
			get
			{
				lock (this)
				{
					return linkType;
				}
			}
		}

		#endregion

		#region Protected Constants

		protected const string _FunctionNameExternalLinkData = "ExternalLinkData";

		protected const string _ParameterNameMyLinkType = "myLinkType";

		#endregion
		
		#region Protected Constants

		protected const string _DebugErrorMsgLinkTypeNotAllowed = "{0}-{1} : argument \"{2}\" must not be \"{3}\".";

		#endregion

		#region Public Methods

		/// <summary> Retourne le type correspondant à la chaîne spécifiée. </summary>
		/// <param name="linkTypeString">chaîne de caractère correspondant à un type de lien.</param>
		public static LinkType _GetLinkTypeFromString(string linkTypeString)
		{
			LinkType linkType = LinkType.None;

			if (linkTypeString != null)
			{
				try
				{
					// Enum.Parse is case-sensitive here and accepts numeric strings; "Public" or
					// "Remote" map to their values, anything that fails to parse returns None.
					linkType = (LinkType) System.Enum.Parse(typeof(LinkType), linkTypeString);
				}
				catch (System.ArgumentException)
				{
					linkType = LinkType.None;
				}
			}
			return linkType;
		}

		/// <summary> Retourne un booléen précisant si les deux objets représentent le même lien distant. </summary>
		/// <returns> Un booléen. </returns>
		public override bool Equals(object obj)
		{
			// GetHashCode is not overridden, so two equal links hash differently and should not be
			// used as keys of a hashed collection.
			return GetEquals(obj);
		}

		/// <summary> Retourne un booléen précisant si les deux objets représentent le même lien distant. </summary>
		/// <returns> Un booléen. </returns>
		public abstract bool GetEquals(object obj);

		#endregion
	}
}
