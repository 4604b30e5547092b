/*
 * Base class for the XML loaders. Each instance recognizes one element name, reads an item id from
 * a configurable attribute, and can hold child loaders that it consults in registration order to
 * dispatch child elements. LoadingContext is the shared state passed down the loader tree. It
 * fixes the domain, port and data-type factories at construction and exposes settable slots for
 * the model, configuration, group, parameter and attribute currently in scope. Subclasses set the
 * node and attribute names in their constructors, before any CanLoad call can match.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using ParametersManager.Architecture;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Groups;
using ParametersManager.Descriptors.Model;
using ParametersManager.Descriptors.Parameters;


namespace ParametersManager.Descriptors.Loaders
{
	internal class Loader
	{
		/// <summary>
		/// LoadingContext provide access to current configuration domain for all loaders
		/// </summary>
		public class LoadingContext : ILoadingContext
		{
			#region Attributes

			private readonly string domainId = null;

			private readonly DataTypeFactoriesManager dataTypeFactoriesManager = null;

			private AttributeDescriptor attributeDescriptor = null;

			private ConfigurationDescriptor configurationDescriptor = null;

			private GroupDescriptor groupDescriptor = null;

			private ModelDescriptor modelDescriptor = null;

			private ParameterDescriptor parameterDescriptor = null;

			private readonly IParametersManagerPort parametersManagerPort = null;

			#endregion Attributes

			public LoadingContext(string myDomainId, IParametersManagerPort myParameterManagerPort, DataTypeFactoriesManager myDataTypeFactoriesManager)
			{
				domainId = myDomainId;
				parametersManagerPort = myParameterManagerPort;
				dataTypeFactoriesManager = myDataTypeFactoriesManager;
			}

			#region ILoadingManager Membres

			public string DomainId
			{
				get
				{
					return domainId;
				}
			}

			public IParametersManagerPort ParameterManagerPort
			{
				get
				{
					return parametersManagerPort;
				}
			}

			/// <summary>
			/// These slots are set by loaders around nested reads; GroupBaseLoader, for example,
			/// sets GroupDescriptor for one group and resets it to null afterwards.
			/// </summary>
			public ModelDescriptor ModelDescriptor
			{
				get
				{
					return modelDescriptor;
				}
				set
				{
					modelDescriptor = value;
				}
			}

			public ConfigurationDescriptor ConfigurationDescriptor
			{
				get
				{
					return configurationDescriptor;
				}
				set
				{
					configurationDescriptor = value;
				}
			}

			public GroupDescriptor GroupDescriptor
			{
				get
				{
					return groupDescriptor;
				}
				set
				{
					groupDescriptor = value;
				}
			}

			public ParameterDescriptor ParameterDescriptor
			{
				get
				{
					return parameterDescriptor;
				}
				set
				{
					parameterDescriptor = value;
				}
			}

			public AttributeDescriptor AttributeDescriptor
			{
				get
				{
					return attributeDescriptor;
				}
				set
				{
					attributeDescriptor = value;
				}
			}

			public DataTypeFactoriesManager DataTypeFactoriesManager
			{
				get
				{
					return dataTypeFactoriesManager;
				}
			}

			#endregion ILoadingManager Membres

		} // class LoadingContext {...

		/// <summary>
		/// Defines interface to access loading context object
		/// </summary>
		public interface ILoadingContext
		{
			#region Properties

			string DomainId
			{
				get;
			}

			/// <summary>
			/// Descriptors manager's port used to configure parameters manager point to disconnect and reconnect to other layers
			/// </summary>
			IParametersManagerPort ParameterManagerPort
			{
				get;
			}

			ModelDescriptor ModelDescriptor
			{
				get;
				set;
			}

			ConfigurationDescriptor ConfigurationDescriptor
			{
				get;
				set;
			}

			GroupDescriptor GroupDescriptor
			{
				get;
				set;
			}

			ParameterDescriptor ParameterDescriptor
			{
				get;
				set;
			}

			AttributeDescriptor AttributeDescriptor
			{
				get;
				set;
			}

			DataTypeFactoriesManager DataTypeFactoriesManager
			{
				get;
			}

			#endregion Properties

		} // interface ILoadingContext {...

		/// <summary>
		/// This is the key that parent loaders compare against the _LOADER_NAME constants in their
		/// switch statements.
		/// </summary>
		protected readonly string loaderName = string.Empty;

		private readonly ILoadingContext loadingContext = null;

		/// <summary>
		/// Child loaders in registration order. Contains relies on Equals, which Loader does not
		/// override, so only the same instance counts as a duplicate.
		/// </summary>
		private readonly IList<Loader> registeredLoaders = new List<Loader>();

		/// <summary>
		/// When set, CanLoad also accepts an XML declaration node with the matching name; only a
		/// subclass can turn it on.
		/// </summary>
		private bool handleXmlDeclarationType = false;

		protected string itemXmlAttributeName = string.Empty;

		protected string loaderXmlNodeName = string.Empty;

		/// <summary>
		/// Each loader locks its own object, so a parent's lock does not cover its child loaders,
		/// which take their own locks.
		/// </summary>
		protected object lockObject = new object();

		#region Constructors

		protected Loader(string myName, ILoadingContext myLoadingContext)
		{
			lock (lockObject)
			{
				loaderName = myName;
				loadingContext = myLoadingContext;
			}
		}

		#endregion Constructors

		#region Properties

		protected ILoadingContext Context
		{
			get
			{
				return loadingContext;
			}
		}

		protected string LoaderXmlNodeName
		{
			get
			{
				return loaderXmlNodeName;
			}
			set
			{
				loaderXmlNodeName = value;
			}
		}

		protected string ItemXmlAttributeName
		{
			get
			{
				return itemXmlAttributeName;
			}
			set
			{
				itemXmlAttributeName = value;
			}
		}

		public virtual string Name
		{
			get
			{
				lock (lockObject)
				{
					return loaderName;
				}
			}
		}

		protected bool HandleXmlDeclarationType
		{
			set
			{
				handleXmlDeclarationType = value;
			}
		}

		#endregion Properties

		#region Methods

		protected void RegisterLoader(Loader loader)
		{
			if (loader != null)
			{
				var alreadyRegistered = registeredLoaders.Contains(loader);

				if (!alreadyRegistered)
				{
					registeredLoaders.Add(loader);
				}
			}
		}

		/// <summary>
		/// Returns the first registered loader whose CanLoad accepts the current node, or null. If
		/// two loaders share a node name, the one registered earlier always wins.
		/// </summary>
		protected Loader FindMatchingRegisteredLoader(XmlReader xmlReader)
		{
			Loader loaderTemp = null;

			if (xmlReader != null)
			{
				Loader currentLoader;

				var registeredLoadersCount = registeredLoaders.Count;

				for (var registeredLoaderIndex = 0; registeredLoaderIndex < registeredLoadersCount; registeredLoaderIndex++)
				{
					currentLoader = registeredLoaders[registeredLoaderIndex];

					var loadable = currentLoader.CanLoad(xmlReader);

					if (loadable)
					{
						loaderTemp = currentLoader;
						break;
					}
				}
			}

			return loaderTemp;
		}

		/// <summary>
		/// True only when the reader is on an element, or on an XML declaration when that is
		/// enabled, whose name equals the configured node name exactly and case-sensitively. A
		/// loader with an empty node name never matches.
		/// </summary>
		public virtual bool CanLoad(XmlReader xmlReader)
		{
			lock (lockObject)
			{
				var canLoad = false;

				if (xmlReader != null)
				{
					var isNotEmptyLoaderXmlNodeName = !string.IsNullOrEmpty(loaderXmlNodeName);

					if (isNotEmptyLoaderXmlNodeName)
					{
						if ((xmlReader.NodeType == XmlNodeType.Element)
							|| ((xmlReader.NodeType == XmlNodeType.XmlDeclaration) && handleXmlDeclarationType))
						{
							var isXmlNodeNameMatching = xmlReader.Name.Equals(loaderXmlNodeName);

							if (isXmlNodeNameMatching)
							{
								canLoad = true;
							}
						}
					}
				}

				return canLoad;
			}
		}

		/// <summary>
		/// Returns null for a null or empty attribute name, a null reader, a node this loader does
		/// not accept, or a missing attribute. An attribute that is present but empty returns the
		/// empty string, which GroupBaseLoader treats as an anonymous group. CanLoad locks again
		/// here, which the same thread is allowed to do under Monitor.
		/// </summary>
		protected string ReadAttributeValue(string attributeName, XmlReader xmlReader)
		{
			string attributeValue = null;

			if ((attributeName != null)
				&& (xmlReader != null))
			{
				var isNotEmptyAttributeName = !string.IsNullOrEmpty(attributeName);

				if (isNotEmptyAttributeName)
				{
					var loadable = CanLoad(xmlReader);

					if (loadable)
					{
						attributeValue = xmlReader[attributeName];
					}
				}
			}

			return attributeValue;
		}

		/// <summary>
		/// With the default empty itemXmlAttributeName this always returns null, so a subclass has
		/// to set ItemXmlAttributeName before ids can be read.
		/// </summary>
		public virtual string ReadItemId(XmlReader xmlReader)
		{
			lock (lockObject)
			{
				return ReadAttributeValue(itemXmlAttributeName, xmlReader);
			}
		}
		#endregion Methods

	} // class Loader {...
}
