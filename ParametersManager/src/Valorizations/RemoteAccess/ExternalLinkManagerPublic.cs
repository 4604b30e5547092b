/*
 * Publishes one attribute's value as a public information in an informations manager and keeps
 * that information updated until it is released. Build creates the information from the
 * attribute's current string value, registers it through the tools provider's manager, and
 * subscribes it to the attribute's ValueChanged event. Release undoes these steps. The isLinked
 * flag guards both calls: Build while linked changes nothing, and Release while unlinked does
 * nothing. Every access to this state locks on the instance.
 */
namespace ParametersManager.Valorizations.RemoteAccess
{
	using System.Diagnostics;
	using System.Globalization;

	using ArchitectureLayer.Informations;

	using ParametersManager.Descriptors.RemoteAccess;
	using ParametersManager.Valorizations.Attributes;

	/// <summary>
	/// The message formats expect the declaring type's full name, then the function name, then the
	/// argument or attribute ids.
	/// </summary>
	public class	ExternalLinkManagerPublicConstants
	{
		public const string	_DebugErrorMsgBuildWithoutRelease		= "{0}-{1} : can't build new link for \"{2}\" without releasing the previous from for \"{3}\".";
		public const string _DebugErrorMsgNullArgumentNotAllowed	= "{0}-{1} : argument \"{2}\" must not be null.";
		public const string	_FunctionNameBuildLink					= "BuildLink";
		public const string	_FunctionNameExternalLinkManager		= "ExternalLinkManagerPublic";
		public const string _ParameterNameMyLinkData				= "myLinkData";
		public const string _ParameterNameMyLinkedAttribute			= "myLinkedAttribute";
		public const string _ParameterNameMyLinkToolsProvider		= "myLinkToolsProvider";
	}

	/// <summary>
	/// Object for managing ONE communication between an attribute and an external single channel
	/// </summary>
	internal sealed class ExternalLinkManagerPublic : IExternalLinkManager
	{
		/// <summary>
		/// Returns the informations manager given to its constructor, without checking it for null.
		/// </summary>
		public class	LinkToolsProviderDefault : ILinkToolsProvider
		{
			private readonly	IInformationsManager	informationsManager;

			public	LinkToolsProviderDefault(IInformationsManager	myInformationsManager)
			{
				this.informationsManager = myInformationsManager;
			}

			#region ILinkToolsProvider Membres
			public IInformationsManager InformationsManager
			{
				get
				{
					return this.informationsManager;
				}
			}
			#endregion
		}

		public interface	ILinkToolsProvider
		{
			IInformationsManager	InformationsManager					{get;}
		}

		/// <summary>
		/// A public information whose value follows the linked attribute's string form.
		/// </summary>
		class	ExternalLinkInformation : Information
		{
			/// <summary>
			/// The constructor publishes the initial value at once, so the information already
			/// holds the attribute's current value when Build registers it.
			/// </summary>
			public	ExternalLinkInformation(string	informationId, string fullInformationId, string	initialValue)
				: base(informationId, fullInformationId, InformationVisibility.Public, "")
			{
				base.NotifyInformationChanged(initialValue);
			}

			/// <summary>
			/// Build subscribes this handler to ValueChanged. It ignores the sender and publishes
			/// the attribute's new AsString value.
			/// </summary>
			public	void	AttributeValueChangedDelegate(object sender, IAttribute attribute)
			{
				base.NotifyInformationChanged(attribute.AsString());
			}
		}

		#region ATTRIBUTES (protected)
		private readonly	ExternalLinkDataPublic	linkData;
		private readonly	ILinkToolsProvider		linkToolsProvider;
		/// <summary>
		/// True only between a Build and the next Release. While it is true, kernelInformation and
		/// linkedAttribute are set, and Release depends on both.
		/// </summary>
		private bool							isLinked;
		private ExternalLinkInformation			kernelInformation;
		private Attribute						linkedAttribute;
		#endregion ATTRIBUTES (protected)

		#region CONSTRUCTORS-DESTRUCTOR
		public	ExternalLinkManagerPublic(ILinkToolsProvider	myLinkToolsProvider, ExternalLinkDataPublic myLinkData)
		{
			lock (this)
			{
				// Debug.Assert runs only in debug builds. In other builds a null argument is
				// stored, and the first use of it throws.
				Debug.Assert
				(
					myLinkToolsProvider != null,
					string.Format(CultureInfo.InvariantCulture, ExternalLinkManagerPublicConstants._DebugErrorMsgNullArgumentNotAllowed, this.GetType().FullName, ExternalLinkManagerPublicConstants._FunctionNameExternalLinkManager, ExternalLinkManagerPublicConstants._ParameterNameMyLinkToolsProvider)
				);

				Debug.Assert
				(
					myLinkData != null,
					string.Format(CultureInfo.InvariantCulture, ExternalLinkManagerPublicConstants._DebugErrorMsgNullArgumentNotAllowed, this.GetType().FullName, ExternalLinkManagerPublicConstants._FunctionNameExternalLinkManager, ExternalLinkManagerPublicConstants._ParameterNameMyLinkData)
				);

				this.linkToolsProvider	= myLinkToolsProvider;
        this.linkData = myLinkData;
      }
    }
    #endregion CONSTRUCTORS-DESTRUCTOR

    #region PROPERTIES (public)
    public	ExternalLinkData.LinkType			LinkType
    {
      get
      {
        lock (this)
        {
          return this.linkData.Type;
        }
      }
    }

    /// <summary>
    /// Read without the lock, since the field is set once in the constructor.
    /// </summary>
    public	ExternalLinkData					LinkData
    {
      get
      {
        return this.linkData;
      }
    }

    public	bool	IsLinked
    {
      get
      {
        lock (this)
        {
          return this.isLinked;
        }
      }
    }
    #endregion PROPERTIES (public)

		#region METHODS (public)
		public	void	Build(Attribute	myLinkedAttribute)
		{
			lock (this)
			{
				Debug.Assert
				(
					myLinkedAttribute != null,
					string.Format(CultureInfo.InvariantCulture, ExternalLinkManagerPublicConstants._DebugErrorMsgNullArgumentNotAllowed, this.GetType().FullName, ExternalLinkManagerPublicConstants._FunctionNameBuildLink, ExternalLinkManagerPublicConstants._ParameterNameMyLinkedAttribute)
				);

				// A link is made only when none exists. Calling Build again with the same
				// attribute is allowed and does nothing.
				if (this.isLinked == false)
				{
					string	valueAsString;
					this.linkedAttribute			= myLinkedAttribute;
					ExternalLinkDataPublic	linkData	= this.linkData;

					valueAsString = myLinkedAttribute.AsString();

					this.kernelInformation	= new ExternalLinkInformation(linkData.PublishedPath, linkData.PublishedFullPath, valueAsString);

					// Registration comes before the subscription, so the handler only ever updates
					// an information the manager already holds.
					this.linkToolsProvider.InformationsManager.RegisterInformation(this.kernelInformation);
					this.linkedAttribute.ValueChanged += this.kernelInformation.AttributeValueChangedDelegate;
					this.isLinked					= true;
				}
				else
				{
					// A different attribute is never linked here. In debug builds this assertion
					// reports both attribute ids, and the existing link is kept.
					Debug.Assert
					(
						myLinkedAttribute == this.linkedAttribute,
						string.Format(CultureInfo.InvariantCulture, ExternalLinkManagerPublicConstants._DebugErrorMsgBuildWithoutRelease, this.GetType().FullName, ExternalLinkManagerPublicConstants._FunctionNameBuildLink, myLinkedAttribute.Id, this.linkedAttribute.Id)
					);
				}
			}
		}

		public	void	Release()
		{
			lock (this)
			{
				if (this.isLinked == true)
				{
					// Unsubscribe first, so that no change event reaches an information after it
					// has been unregistered.
					this.linkedAttribute.ValueChanged	-= this.kernelInformation.AttributeValueChangedDelegate;
					this.linkToolsProvider.InformationsManager.UnregisterInformation(this.kernelInformation.Id);
					// Clearing the references and the flag lets a later Build link again, possibly
					// to another attribute.
					this.kernelInformation				= null;
					this.linkedAttribute				= null;
					this.isLinked						= false;
				}
			}
		}
		#endregion METHODS (public)
	}
}
