namespace ParametersManager.Valorizations.Attributes
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using ParametersManager.Descriptors.Attributes;


    #region Attribut Set Class

    /// <summary>
    /// Cette classe représente un ensemble d'attributs rattachés à un noeud de l'arborescence d'une application.
    /// Il s'agit du regroupement de tous les attributs du noeud ainsi que de tous ses descendants détenant
    /// des attributs.
    /// </summary>
    public class AttributeSet : Element
    {

        #region Attributes

        /// <summary>
        /// Ensemble des attributs rangés dans ce set.
        /// </summary>
        private ElementDictionary<Attribute> attributes = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructeur d'un Attribute Set à partir de son Id et de son descripteur.
        /// </summary>
        /// <param name="myId">L'Id de l'Attribute Set.</param>
        /// <param name="attributeSetDescriptor">Le descripteur de l'Attribute Set.</param>
        public AttributeSet(string myId, ParametersManager.Descriptors.Attributes.IAttributeSetDescriptor attributeSetDescriptor) : base(myId)
    	{
		
	}

        #endregion

        #region Properties

        /// <summary>
        /// Représente l'ensemble des attributs de cet attribute set.
        /// </summary>
        protected ElementDictionary<Attribute> MyAttributes
        {
            get
            {
                return this.attributes;
            }

            set
            {
                this.attributes = value;
            }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Retourne l'ensemble des attributs de cet Attribut Set.
        /// </summary>
        /// <returns>La liste des attributs.</returns>
        public virtual Dictionary<string, IExtendedAttribute> GetAttributes()
        {
            Dictionary<string, IExtendedAttribute> attrs = null;
            if (this.attributes != null)
            {
                lock (this.attributes)
                {
                    attrs = new Dictionary<string, IExtendedAttribute>();
                    foreach (Attribute a in this.attributes.Values)
                    {
                        attrs.Add(a.Id, a);
                    }
                }
            }
            return attrs;
        }

        /// <summary>
        /// Retourne un attribut à partir de son Id ou null s'il n'existe pas.
        /// </summary>
        /// <param name="attributeId">L'Id de l'attribut.</param>
        /// <returns>L'attribut cherché, null si l'attribut n'existe pas.</returns>
        public virtual IExtendedAttribute GetAttribute(string attributeId)
        {
            IExtendedAttribute attr = null;
            // A null id or an unknown id returns null.
            if (this.attributes != null)
            {
                if (attributeId != null)
                {
                    if (this.attributes.ContainsKey(attributeId))
                    {
                        attr = this.attributes[attributeId];
                    }
                }
            }

            return attr;
        }

        /// <summary>
        /// Permet d'ajouter un attribut à l'ensemble d'attributs de cet attribut set.
        /// </summary>
        /// <param name="attribute">L'attribut à ajouter.</param>
        public virtual void AddAttribute(Attribute attribute)
        {

            if (attribute != null)
            {
                // The dictionary is created lazily, so GetAttributes returns null, not an empty
                // dictionary, until the first attribute is added.
                if (this.attributes == null)
                {
                    this.attributes = new ElementDictionary<Attribute>();
                }
                // An attribute already present is ignored and keeps its current parent.
                if (!this.attributes.ContainsKey(attribute))
                {
                    attributes.Add(attribute);
                    attribute.Parent = this;
                }

            }
        }

        public override string UpdatePathes()
        {
            // Parent must not be null here or this throws; the path segment type is "PRM".
            return ElementPath._CreatePath(Parent.Path, "PRM", this.Id);
        }

        /// <summary>
        /// La descriptor de l'attributeSet peut toujours etre récupéré
        /// </summary>
        /// <returns>Le descriptor de l'attributeSet ou null</returns>
        public ParametersManager.Descriptors.Attributes.IAttributeSetDescriptor GetDescriptor() {
            // Always returns null; the descriptor passed to the constructor is not stored.
            return null;
        }
        #endregion


    }

    #endregion
}
