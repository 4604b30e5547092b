#region Using Directives

using System.Collections.Generic;


using ParametersManager.Descriptors.Loaders;
using ParametersManager.Descriptors.Properties;
using ParametersManager.Valorizations;

#region SecurityControl


#endregion

#endregion

namespace ParametersManager.Descriptors.Attributes
{
	/// <summary> Descripteur d'un ensemble d'attributs quelconques. </summary>
	internal class AttributeSetDescriptor : Descriptor, IAttributeSetDescriptor
	{
		#region Private Attributes

		/// <summary> L'ensemble des informations relatives aux liens distants
		/// (pour les attributs concernés). </summary>
		private readonly Dictionary<string, RemoteAccess.ExternalLinkData> attributesExternalLinkData = new Dictionary<string, RemoteAccess.ExternalLinkData>();

		/// <summary> Gabarit descripteur d'attribut définissant le contenu de cet ensemble. </summary>
		/// <remarks> Peut être null. </remarks>
		protected AttributeSetDescriptor attributeSetTemplate;

		#endregion

		#region Public Constructors

		/// <summary>
		/// The template is only read, never modified; lookups fall back to it when this set has no
		/// local entry, so a chain of templates is searched from this set outward.
		/// </summary>
		public AttributeSetDescriptor(string myId, AttributeSetDescriptor myTemplate)
			: base(myId)
		{
			lock (this)
			{
				this.attributeSetTemplate = myTemplate;
			}
		}

		#endregion

		#region Public Properties

		/// <summary> Retourne le descripteur d'attribut dont l'identifiant est spécifiée en argument. </summary>
		/// <returns> Un descripteur d'attribut, ou bien null. </returns>
		public IExtendedAttributeDescriptor this[string attributeId]
		{
			get
			{
				lock (this)
				{
					// Only the local dictionary is searched here, unlike GetAttributeDescriptor,
					// so an attribute defined only by the template yields null.
					IExtendedAttributeDescriptor attributeDescriptor = null;
					if (attributeId != null)
						if (attributeDescriptors.ContainsKey(attributeId))
							attributeDescriptor = attributeDescriptors[attributeId];
					return attributeDescriptor;
				}
			}
		}

		#endregion

		#region Public Methods

		/// <summary> Retourne l'ensemble des descripteurs d'attributs relatifs à cet ensemble d'attributs. </summary>
		/// <returns> Un dictionnaire associant chaque descripteur d'attribut à son type de donnée, pouvant être vide. </returns>
		public virtual IDictionary<IExtendedAttributeDescriptor, DataTypes.IDataType> GetAttributeDescriptors()
		{
			lock (this)
			{
				// The comparer makes keys equal by Id, so a template descriptor with the same Id
				// as a local one is treated as already present and skipped below.
				Dictionary<IExtendedAttributeDescriptor, DataTypes.IDataType> attributeDescriptorsSet = new Dictionary<IExtendedAttributeDescriptor, DataTypes.IDataType>(attributeDescriptorIdComparer);
				foreach (IExtendedAttributeDescriptor attributeDescriptor in attributeDescriptors.Values)
				{
					bool containsAttributeDataType = overridenDataTypes.ContainsKey(attributeDescriptor.Id);
					if (containsAttributeDataType == true)
						attributeDescriptorsSet.Add(attributeDescriptor, overridenDataTypes[attributeDescriptor.Id]);
					else
						attributeDescriptorsSet.Add(attributeDescriptor, attributeDescriptor.GetDataType());
				}
				// Local entries are added first, so for a duplicate Id the local descriptor and
				// its data type win over the template's.
				if (attributeSetTemplate != null)
				{
					// Recurses through the whole template chain; each level returns a fresh
					// dictionary, so the caller may modify the result freely.
					IDictionary<IExtendedAttributeDescriptor, DataTypes.IDataType> templateDescriptors = attributeSetTemplate.GetAttributeDescriptors();
					foreach (IExtendedAttributeDescriptor templateDescriptor in templateDescriptors.Keys)
						if (attributeDescriptorsSet.ContainsKey(templateDescriptor) == false)
							attributeDescriptorsSet.Add(templateDescriptor, templateDescriptors[templateDescriptor]);
				}
				return attributeDescriptorsSet;
			}
		}

		/// <summary> Retourne le descripteur d'attribut dont l'identifiant est spécifiée en argument. </summary>
		/// <returns> Un descripteur d'attribut, ou bien null. </returns>
		public virtual IExtendedAttributeDescriptor GetAttributeDescriptor(string attributeId)
		{
			lock (this)
			{
				IExtendedAttributeDescriptor attributeDescriptor = null;
				// A local descriptor hides any template descriptor with the same Id; the template
				// is asked only when the Id is absent here.
				if (attributeId != null)
					if (attributeDescriptors.ContainsKey(attributeId) == true)
						attributeDescriptor = attributeDescriptors[attributeId];
					else
					{
						if (attributeSetTemplate != null)
							attributeDescriptor = attributeSetTemplate.GetAttributeDescriptor(attributeId);
					}
				return attributeDescriptor;
			}
		}

		/// <summary> Retourne le type de donnée associé à l'attribut. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <returns> un type de donnée, ou null si un problème survient. </returns>
		public virtual DataTypes.IDataType GetAttributeDataType(string attributeId)
		{
			lock (this)
			{
				DataTypes.IDataType dataType = null;
				if (attributeId != null)
				{
					// An overridden type found in this set or any template takes precedence over
					// the descriptor's own type.
					dataType = GetAttributeOverridenDataType(attributeId);
					// The original type is looked up locally only, so an attribute defined only in
					// a template gets its type from the override branch, which asks the template
					// for its full resolved type.
					if (dataType == null)
						dataType = GetAttributeOriginalDataType(attributeId);
				}
				return dataType;
			}
		}

		/// <summary> Retourne la valeur par défaut remplaçante de l'attribut. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <returns> valeur de l'attribut. </returns>
		public virtual string GetAttributeOverridenDefaultValue(string attributeId)
		{
			lock (this)
			{
				string attributeDefaultValue = null;
				if (attributeId != null)
				{
					bool defaultValueExists = attributeDefaultValues.ContainsKey(attributeId);
					if (defaultValueExists == true)
						attributeDefaultValue = attributeDefaultValues[attributeId];
					else
					{
						// The fallback calls the template's GetAttributeDefaultValue, which also
						// resolves the descriptor's own value; the result is therefore never just
						// an override once a template exists.
						if (attributeSetTemplate != null)
							attributeDefaultValue = attributeSetTemplate.GetAttributeDefaultValue(attributeId);
					}
				}
				return attributeDefaultValue;
			}
		}

		/// <summary> Retourne la plage de valeurs possibles remplacantes pour l'attribut concerné. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <returns> plage de valeurs possibles. </returns>
		public virtual string GetAttributeOverridenRange(string attributeId)
		{
			lock (this)
			{
				string attributeRange = null;
				if (attributeId != null)
				{
					bool rangeExists = attributeRanges.ContainsKey(attributeId);
					if (rangeExists == true)
						attributeRange = attributeRanges[attributeId];
					else
					{
						// As for default values, the template returns its fully resolved range,
						// not only its overrides.
						if (attributeSetTemplate != null)
							attributeRange = attributeSetTemplate.GetAttributeRange(attributeId);
					}
				}
				return attributeRange;
			}
		}

		/// <summary> Retourne la valeur par défaut originale de l'attribut. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <returns> valeur de l'attribut. </returns>
		public virtual string GetAttributeOriginalDefaultValue(string attributeId)
		{
			lock (this)
			{
				string attributeDefaultValue = null;
				if (attributeId != null)
				{
					// Uses GetAttributeDescriptor, so a descriptor inherited from the template
					// also supplies its original value.
					IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
					if (attributeDescriptor != null)
						attributeDefaultValue = attributeDescriptor.GetValue();
				}
				return attributeDefaultValue;
			}
		}

		/// <summary> Retourne la plage de valeurs possibles originale pour l'attribut concerné. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <returns> plage de valeurs possibles. </returns>
		public virtual string GetAttributeOriginalRange(string attributeId)
		{
			lock (this)
			{
				string attributeRange = null;
				if (attributeId != null)
				{
					IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
					if (attributeDescriptor != null)
						attributeRange = attributeDescriptor.GetRange();
				}
				return attributeRange;
			}
		}

		/// <summary> Retourne la valeur par défaut de l'attribut indiqué. </summary>
		/// <param name="attributeId"> identifiant de l'attribut dont on veut obtenir la valeur par défaut. </param>
		/// <returns> valeur de l'attribut. </returns>
		public virtual string GetAttributeDefaultValue(string attributeId)
		{
			lock (this)
			{
				string attributeDefaultValue = null;
				if (attributeId != null)
				{
					// Resolution order: override here, then the template's resolved value, then
					// this set's descriptor value.
					attributeDefaultValue = GetAttributeOverridenDefaultValue(attributeId);
					if (attributeDefaultValue == null)
					{
						IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
						if (attributeDescriptor != null)
							attributeDefaultValue = attributeDescriptor.GetValue();
					}
				}
				return attributeDefaultValue;
			}
		}

		/// <summary> Retourne la plage de valeurs possibles pour l'attribut concerné. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <returns> plage de valeurs possibles. </returns>
		public virtual string GetAttributeRange(string attributeId)
		{
			lock (this)
			{
				string attributeRange = null;
				if (attributeId != null)
				{
					attributeRange = GetAttributeOverridenRange(attributeId);
					if (attributeRange == null)
					{
						IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
						if (attributeDescriptor != null)
							attributeRange = attributeDescriptor.GetRange();
					}
				}
				return attributeRange;
			}
		}

		/// <summary> Retourne la valeur par défaut de la propriété spécifiée en argument. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <param name="propertyId"> identifiant de la propriété désirée. </param>
		/// <returns> une chaîne de caractères, peut être null. </returns>
		public virtual string GetPropertyDefaultValue(string attributeId, string propertyId)
		{
			lock (this)
			{
				string attributePropertyDefaultValue = null;
				if (attributeId != null && propertyId != null)
				{
					// Resolution order: local override, descriptor's own property default,
					// template's resolved value, then the descriptor again; the last step repeats
					// the second and only matters if a subclass overrides these methods.
					attributePropertyDefaultValue = GetPropertyOverrideDefaultValue(attributeId, propertyId);
					if (attributePropertyDefaultValue == null)
					{
						IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
						if (attributeDescriptor != null)
							attributePropertyDefaultValue = attributeDescriptor.GetPropertyDefaultValue(propertyId);
					}
					if (attributePropertyDefaultValue == null)
					{
						if (attributeSetTemplate != null)
							attributePropertyDefaultValue = attributeSetTemplate.GetPropertyDefaultValue(attributeId, propertyId);
					}
					if (attributePropertyDefaultValue == null)
						attributePropertyDefaultValue = GetAttributePropertyDefaultValue(attributeId, propertyId);
				}
				return attributePropertyDefaultValue;
			}
		}

		/// <summary> Retourne la plage de valeurs possible de la propriété spécifiée en argument. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <param name="propertyId"> identifiant de la propriété désirée. </param>
		/// <returns> une chaîne de caractères, peut être null. </returns>
		public virtual string GetPropertyRange(string attributeId, string propertyId)
		{
			lock (this)
			{
				// Unlike GetPropertyDefaultValue, the override lookup runs before the null checks;
				// it returns null itself for null arguments.
				string attributePropertyRange = GetPropertyOverridenRange(attributeId, propertyId);
				if (attributePropertyRange == null)
				{
					if (attributeId != null && propertyId != null)
					{
						IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
						if (attributeDescriptor != null)
							attributePropertyRange = attributeDescriptor.GetPropertyRange(propertyId);
					}
				}
				return attributePropertyRange;
			}
		}

		/// <summary> Retourne la valeur par défaut remplacante de la propriété spécifiée en argument. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <param name="propertyId"> identifiant de la propriété désirée. </param>
		/// <returns> une chaîne de caractères, peut être null. </returns>
		public virtual string GetPropertyOverrideDefaultValue(string attributeId, string propertyId)
		{
			lock (this)
			{
				string attributePropertyDefaultValue = null;
				if (attributeId != null && propertyId != null)
				{
					// Once an attribute has any local property override, the template is no longer
					// consulted for its other properties; a missing property then yields null and
					// the caller falls back to the descriptor.
					bool containsAttributePropertyDefaults = propertyDefaultValues.ContainsKey(attributeId);
					if (containsAttributePropertyDefaults == true)
					{
						Dictionary<string, string> propertyDefaults = propertyDefaultValues[attributeId];
						bool containsPropertyDefaults = propertyDefaults.ContainsKey(propertyId);
						if (containsPropertyDefaults == true)
							attributePropertyDefaultValue = propertyDefaults[propertyId];
					}
					else
					{
						if (attributeSetTemplate != null)
							attributePropertyDefaultValue = attributeSetTemplate.GetPropertyDefaultValue(attributeId, propertyId);
					}
				}
				return attributePropertyDefaultValue;
			}
		}

		/// <summary> Retourne la plage de valeurs possible remplacante de la propriété spécifiée en argument. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <param name="propertyId"> identifiant de la propriété désirée. </param>
		/// <returns> une chaîne de caractères, peut être null. </returns>
		public virtual string GetPropertyOverridenRange(string attributeId, string propertyId)
		{
			lock (this)
			{
				string attributePropertyRange = null;
				if (attributeId != null && propertyId != null)
				{
					bool containsAttributePropertyRanges = propertyRanges.ContainsKey(attributeId);
					if (containsAttributePropertyRanges == true)
					{
						Dictionary<string, string> propertyDefaults = propertyRanges[attributeId];
						bool containsPropertyDefaults = propertyDefaults.ContainsKey(propertyId);
						if (containsPropertyDefaults == true)
							attributePropertyRange = propertyDefaults[propertyId];
					}
					else
					{
						if (attributeSetTemplate != null)
							attributePropertyRange = attributeSetTemplate.GetPropertyRange(attributeId, propertyId);
					}
				}
				return attributePropertyRange;
			}
		}

		/// <summary> Retourne la valeur par défaut originale de la propriété de l'attribut. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <param name="propertyId"> identifiant de la propriété désirée. </param>
		/// <returns> valeur de la propriété. </returns>
		public virtual string GetAttributePropertyDefaultValue(string attributeId, string propertyId)
		{
			lock (this)
			{
				string attributeDefaultValue = null;
				if (attributeId != null && propertyId != null)
				{
					IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
					if (attributeDescriptor != null)
						attributeDefaultValue = attributeDescriptor.GetPropertyDefaultValue(propertyId);
				}
				return attributeDefaultValue;
			}
		}

		/// <summary> Retourne la plage de valeurs possible originale de la propriété de l'attribut. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <param name="propertyId"> identifiant de la propriété désirée. </param>
		/// <returns> plage de valeurs possibles. </returns>
		public virtual string GetAttributePropertyRange(string attributeId, string propertyId)
		{
			lock (this)
			{
				string attributePropertyRange = null;
				if (attributeId != null && propertyId != null)
				{
					IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
					if (attributeDescriptor != null)
						attributePropertyRange = attributeDescriptor.GetPropertyRange(propertyId);
				}
				return attributePropertyRange;
			}
		}

		/// <summary> Retourne le data type original d'un attribut de l'ensemble spécifié. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <returns> un descripteur de type de donnée, ou null si aucun descripteur n'est trouvé pour l'attribut spécifié. </returns>
		public virtual DataTypes.IDataType GetAttributeOriginalDataType(string attributeId)
		{
			lock (this)
			{
				DataTypes.IDataType attributeDataType = null;
				// Only local descriptors are considered; an attribute that exists only in the
				// template yields null here.
				if (attributeId != null)
					if (attributeDescriptors.ContainsKey(attributeId) == true)
						attributeDataType = attributeDescriptors[attributeId].GetDataType();
				return attributeDataType;
			}
		}

		/// <summary> Retourne le data type remplaçant d'un attribut de l'ensemble spécifié. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <returns> un descripteur de type de donnée, ou null si aucun descripteur n'est trouvé pour l'attribut spécifié. </returns>
		public virtual DataTypes.IDataType GetAttributeOverridenDataType(string attributeId)
		{
			lock (this)
			{
				DataTypes.IDataType attributeDataType = null;
				if (attributeId != null)
				{
					bool dataTypeExists = overridenDataTypes.ContainsKey(attributeId);
					if (dataTypeExists == true)
						attributeDataType = overridenDataTypes[attributeId];
					else
					{
						if (attributeSetTemplate != null)
							attributeDataType = attributeSetTemplate.GetAttributeDataType(attributeId);
					}
				}
				return attributeDataType;
			}
		}

		/// <summary> Défini la valeur par défaut d'un attribut de l'ensemble spécifié. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <param name="attributeValue"> valeur associée à l'attribut. </param>
		public void SetAttributeDefaultValue(string attributeId, string attributeValue)
		{
			lock (this)
			{
				// A null value is ignored rather than clearing an override, so an override cannot
				// be removed through this method.
				if (attributeId != null && attributeValue != null)
				{
					// Overrides are stored only for attributes known locally or through the
					// template.
					IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
					if (attributeDescriptor != null)
					{
						bool defaultValueExists = attributeDefaultValues.ContainsKey(attributeId);
						if (defaultValueExists == false)
							attributeDefaultValues.Add(attributeId, attributeValue);
						else
							attributeDefaultValues[attributeId] = attributeValue;
					}
				}
			}
		}

		/// <summary> Défini la plage de valeurs possibles d'un attribut de l'ensemble spécifié. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <param name="attributeRange"> plage de valeurs associées à l'attribut. </param>
		public void SetAttributeRange(string attributeId, string attributeRange)
		{
			lock (this)
			{
				if (attributeId != null && attributeRange != null)
				{
					IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
					if (attributeDescriptor != null)
					{
						bool rangeExists = attributeRanges.ContainsKey(attributeId);
						if (rangeExists == false)
							attributeRanges.Add(attributeId, attributeRange);
						else
							attributeRanges[attributeId] = attributeRange;
					}
				}
			}
		}

		/// <summary> Ajoute un attribut à cet ensemble d'attributs. </summary>
		/// <param name="attributeDescriptor"> descripteur d'attribut. </param>
		public void AddAttribute(IExtendedAttributeDescriptor attributeDescriptor)
		{
			lock (this)
			{
				// Throws on a null descriptor because its Id is read before the null check of the
				// other overload.
				AddAttribute(attributeDescriptor.Id, attributeDescriptor, null);
			}
		}

		/// <summary> Ajoute une attribut avec la type de donnée spécifiée à cette ensemble d'attributs. </summary>
		/// <param name="attributeId"> identifiant de l'attribut à ajouter. </param>
		/// <param name="attributeDescriptor"> descripteur d'attribut. </param>
		/// <param name="overridenDataType"> descripteur de type de donnée remplaçant d'un attribut. </param>
		public void AddAttribute(string attributeId, IExtendedAttributeDescriptor attributeDescriptor, DataTypes.IDataType overridenDataType)
		{
			lock (this)
			{
				if (attributeDescriptor != null)
				{
					// A descriptor already present locally is kept and the new one is ignored; one
					// found only in the template is shadowed by adding it locally.
					IExtendedAttributeDescriptor tmpDescriptor = GetAttributeDescriptor(attributeId);
					if (tmpDescriptor == null || attributeDescriptors.ContainsKey(attributeId) == false)
						attributeDescriptors.Add(attributeId, attributeDescriptor);
					if (overridenDataType != null)
					{
						DataTypes.IDataType originalDataType = attributeDescriptor.GetDataType();
						// An override equal by Id to the descriptor's own type is not stored, so
						// an earlier different override for the same attribute stays in place.
						if (overridenDataType.Id != originalDataType.Id)
						{
							// The override is keyed by the descriptor's Id, not by attributeId;
							// when the two differ, lookups by attributeId will not find it.
							if (overridenDataTypes.ContainsKey(attributeDescriptor.Id) == false)
								overridenDataTypes.Add(attributeDescriptor.Id, overridenDataType);
							else
								overridenDataTypes[attributeDescriptor.Id] = overridenDataType;
						}
					}
				}
			}
		}

		/// <summary> Défini la valeur par défaut d'une attribut de l'ensemble spécifié. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <param name="propertyId"> identifiant de la propriété concernée. </param>
		/// <param name="value"> valeur associée à l'attribut. </param>
		public void SetPropertyDefaultValue(string attributeId, string propertyId, string value)
		{
			lock (this)
			{
				if (attributeId != null && propertyId != null && value != null)
				{
					IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
					if (attributeDescriptor != null)
					{
						// Overrides are accepted only for properties the attribute actually
						// declares; unknown property ids are silently dropped.
						IAttributeDescriptor propertyDescriptor = attributeDescriptor.GetPropertyDescriptor(propertyId);
						if (propertyDescriptor != null)
						{
							Dictionary<string, string> propertyDefaults;
							bool containsAttributePropertyDefaults = propertyDefaultValues.ContainsKey(attributeId);
							if (containsAttributePropertyDefaults == false)
							{
								propertyDefaults = new Dictionary<string, string>();
								propertyDefaultValues.Add(attributeId, propertyDefaults);
							}
							else
								propertyDefaults = propertyDefaultValues[attributeId];
							bool containsPropertyDefaults = propertyDefaults.ContainsKey(propertyId);
							if (containsPropertyDefaults == true)
								propertyDefaults[propertyId] = value;
							else
								propertyDefaults.Add(propertyId, value);
						}
					}
				}
			}
		}

		/// <summary> Défini la plage de valeurs possibles d'une attribut. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <param name="propertyId"> identifiant de la propriété concernée. </param>
		/// <param name="range"> valeurs possibles. </param>
		public void SetPropertyRange(string attributeId, string propertyId, string range)
		{
			lock (this)
			{
				if (attributeId != null && propertyId != null && range != null)
				{
					IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
					if (attributeDescriptor != null)
					{
						IAttributeDescriptor propertyDescriptor = attributeDescriptor.GetPropertyDescriptor(propertyId);
						if (propertyDescriptor != null)
						{
							Dictionary<string, string> propertyRange;
							bool containsAttributePropertyRanges = propertyRanges.ContainsKey(attributeId);
							if (containsAttributePropertyRanges == false)
							{
								propertyRange = new Dictionary<string, string>();
								propertyRanges.Add(attributeId, propertyRange);
							}
							else
								propertyRange = propertyRanges[attributeId];
							bool containsPropertyRange = propertyRange.ContainsKey(propertyId);
							if (containsPropertyRange == true)
								propertyRange[propertyId] = range;
							else
								propertyRange.Add(propertyId, range);
						}
					}
				}
			}
		}

		/// <summary> Défini la donnée de lien distant d'un attribut de l'ensemble spécifié. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <param name="linkData"> la donnée de lien distant associée à l'attribut. </param>
		public void SetAttributeExternalLinkData(string attributeId, RemoteAccess.ExternalLinkData linkData)
		{
			lock (this)
			{
				// Unlike other setters, the attribute need not be known to this set; links are
				// also not inherited from the template.
				if (attributeId != null && linkData != null)
				{
					bool linkDescriptorExists = attributesExternalLinkData.ContainsKey(attributeId);
					if (linkDescriptorExists == false)
						attributesExternalLinkData.Add(attributeId, linkData);
					else
						attributesExternalLinkData[attributeId] = linkData;
				}
			}
		}

		/// <summary> Retourne la donnée de lien distant d'un attribut de l'ensemble spécifié. </summary>
		/// <param name="attributeId"> identifiant de l'attribut. </param>
		/// <returns> La donnée de lien distant correspondante. </returns>
		public RemoteAccess.ExternalLinkData GetAttributeExternalLinkData(string attributeId)
		{
			lock (this)
			{
				RemoteAccess.ExternalLinkData linkDescriptor = null;
				if (attributeId != null)
				{
					bool linkDescriptorExists = attributesExternalLinkData.ContainsKey(attributeId);
					if (linkDescriptorExists == true)
						linkDescriptor = attributesExternalLinkData[attributeId];
				}
				return linkDescriptor;
			}
		}

		#endregion

		#region Nested Types

		/// <summary> Comparateur d'identifiant de descripteur d'attribut étendu. </summary>
		private class AttributeDescriptorIdComparer : IEqualityComparer<IExtendedAttributeDescriptor>
		{
			/// <summary>
			/// Assumes neither argument is null; the dictionary keys built in
			/// GetAttributeDescriptors never are.
			/// </summary>
			public bool Equals(IExtendedAttributeDescriptor x, IExtendedAttributeDescriptor y)
			{
				return x.Id == y.Id;
			}

			public int GetHashCode(IExtendedAttributeDescriptor obj)
			{
				return obj.Id.GetHashCode();
			}
		}

		#endregion

		#region Protected Attributes

		/// <summary> Descripteurs d'attributs de cet ensemble, indexés par identifiant. </summary>
		protected IdentifiableDictionary<IExtendedAttributeDescriptor> attributeDescriptors = new IdentifiableDictionary<IExtendedAttributeDescriptor>();

		#endregion

		#region Private Attributes

		/// <summary> Valeur par défaut de chaque attributs. </summary>
		private readonly Dictionary<string, string> attributeDefaultValues = new Dictionary<string, string>();

		/// <summary> Plage de valeurs de chaque attributs. </summary>
		private readonly Dictionary<string, string> attributeRanges = new Dictionary<string, string>();

		/// <summary> Valeurs par défaut pour chaque propriété de chaque attributs. </summary>
		private readonly Dictionary<string, Dictionary<string, string>> propertyDefaultValues = new Dictionary<string, Dictionary<string, string>>();

		/// <summary> Plage de valeurs pour chaque propriété de chaque attributs. </summary>
		private readonly Dictionary<string, Dictionary<string, string>> propertyRanges = new Dictionary<string, Dictionary<string, string>>();

		/// <summary> Descripteurs de types de données remplaçants pour chaque attribut. </summary>
		private readonly Dictionary<string, DataTypes.IDataType> overridenDataTypes = new Dictionary<string, DataTypes.IDataType>();

		/// <summary> L'ensemble des informations relatives aux attributs liés. </summary>
		private readonly Dictionary<string, string> linksToAttribute = new Dictionary<string, string>();

		/// <summary>
		/// Used as the key comparer in GetAttributeDescriptors so that local and template entries
		/// are merged by Id.
		/// </summary>
		private readonly AttributeDescriptorIdComparer attributeDescriptorIdComparer = new AttributeDescriptorIdComparer();

		#endregion

		#region Public Methods

		/// <summary> Retourne les information relatives aux attributs qui sont liés sur cet ensemble d'attributs. </summary>
		/// <returns> L'ensemble liste associant à chaque identifiant local de lien un chemin versl'attribut. </returns>
		public IDictionary<string, string> GetLinksToAttribute()
		{
			lock (this)
			{
				Dictionary<string, string> attributeLinks = new Dictionary<string, string>();
				// Template links are added first, but since a local id already used by the
				// template is rejected in AddLinkToAttribute, local entries only add new ids.
				if (attributeSetTemplate != null)
					foreach (KeyValuePair<string, string> templateLink in attributeSetTemplate.GetLinksToAttribute())
						attributeLinks.Add(templateLink.Key, templateLink.Value);
				foreach (KeyValuePair<string, string> attributeLink in linksToAttribute)
					if (attributeLinks.ContainsKey(attributeLink.Key) == false)
						attributeLinks.Add(attributeLink.Key, attributeLink.Value);
				return attributeLinks;
			}
		}

		/// <summary> Ajoute une nouvelle information d'attribut lié à l'ensemble d'attributs éxistant.
		/// Si l'identifiant local est déjà associé à un lien ou un gabarit, l'association est ignorée. </summary>
		/// <param name="localId"> l'identifiant local du lien. </param>
		/// <param name="path"> le chemin de l'attribut lié. </param>
		public void AddLinkToAttribute(string localId, string path)
		{
			lock (this)
			{
				// An id already used by the template or locally is ignored: the first definition
				// wins and is never replaced.
				if (attributeSetTemplate != null)
				{
					if (attributeSetTemplate.GetLinksToAttribute().ContainsKey(localId) == false)
						if (linksToAttribute.ContainsKey(localId) == false)
							linksToAttribute.Add(localId, path);
				}
				else
				{
					if (linksToAttribute.ContainsKey(localId) == false)
						linksToAttribute.Add(localId, path);
				}
			}
		}

		#endregion
	}
}
