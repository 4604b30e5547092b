namespace ParametersManager.Valorizations.Attributes
{
    using System;
    using System.Collections.Generic;
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Descriptors.Properties;
    using ParametersManager.Valorizations.Attributes.Ranges;
    using ParametersManager.Valorizations.RemoteAccess;

    #region Attribute Class
    /// <summary>
    /// Cette classe représente un attribut de l'arborescence d'une application.
    /// </summary>
    public abstract class Attribute : Element, IExtendedAttribute
    {


        #region Attributes

 

        /// <summary>
        /// Type de l'attribut.
        /// </summary>
        ParametersManager.Descriptors.DataTypes.IDataType dataType = null;

        /// <summary>
        /// Indique si l'attribut ets constant ou non.
        /// </summary>
        bool isConstant = false;

        /// <summary>
        /// Représente les ranges de l'attribut.
        /// </summary>
        protected Ranges.Range valuesRange = null;


		private ParametersManager.Valorizations.RemoteAccess.IExternalLinkManager externalLinkManager = null;

        // Indique si l'attribut a besoin de verifier les ranges ou non
        public bool m_RangeCheckRequired = true;


		internal ParametersManager.Valorizations.RemoteAccess.IExternalLinkManager ExternalLinkManager {
		get { lock (this) { return externalLinkManager; } }
		// Setting the same link data again, or null when already null, does nothing. Otherwise the
		// old manager is released before the new one is stored and built.
		set {
			lock (this) {
				if ((externalLinkManager == null) && (value == null)) return;
				if ((externalLinkManager != null) && (value != null) && externalLinkManager.LinkData.Equals(value.LinkData)) return;

				if(externalLinkManager != null)			externalLinkManager.Release();
				this.externalLinkManager = value;
				if(externalLinkManager != null)	ExternalLinkManager.Build(this);
			}
		}

	}


		/// <summary>
		/// Turning checking off discards the current range, so turning it back on later starts from
		/// a new empty Range.
		/// </summary>
		public bool RangeCheckRequired
		{
            get
            {
                return m_RangeCheckRequired;
            }
            set
            {
                m_RangeCheckRequired = value;
                if (!m_RangeCheckRequired)
                    valuesRange = null;
            }
        }


        /// <summary>
        /// Attributs de l'attribut.
        ///</summary>
        private ElementDictionary<Attribute> properties = null;

        /// <summary>
        /// Le services manager.
        /// </summary>
        private ArchitectureLayer.Services.IServicesManager ServicesManager = null;

        /// <summary>
        /// Valeur initiale de l'attribut.
        /// </summary>
        private string initialValue = String.Empty;


        #endregion

        #region Constructor

        /// <summary>
        /// Constructeur d'un attribut d'un type, d'un Id et d'une valeur initiale.
        /// </summary>
        /// <param name="myDataType">Type de l'attribut.</param>
        /// <param name="myId">Id de l'attribut.</param>
        /// <param name="asConstant">Indique si l'attribut est constant.</param>
        /// <param name="myInitialValue">Valeur initiale de l'attribut.</param>
        protected Attribute(ParametersManager.Descriptors.DataTypes.IDataType myDataType, string myId, bool asConstant, string myInitialValue)
            : base(myId)
        {
            isConstant = asConstant;

            initialValue = myInitialValue;
            dataType = myDataType;
        }


       
        public void InitializeRange()
        {
            if (m_RangeCheckRequired && valuesRange == null)
            {
                this.valuesRange = new ParametersManager.Valorizations.Attributes.Ranges.Range();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns null when checking is off; otherwise it creates the range on first access.
        /// </summary>
        public virtual ParametersManager.Valorizations.Attributes.Ranges.IRange Range
        {
            get
            {
                if (RangeCheckRequired)
                {
                    this.InitializeRange();
                    lock (valuesRange)
                    {
                        return valuesRange;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Représente le type de l'attribut.
        /// </summary>
        public ParametersManager.Descriptors.DataTypes.IDataType DataType
        {
            get
            {
                lock (dataType)
                {
                    return this.dataType;
                }
            }
        }

        /// <summary>
        /// Propriété indiquant si l'attribut est constant ou non.
        /// </summary>
        public bool ISConstant
        {
            get
            {
                lock (this)
                {
                    return this.isConstant;
                }
            }
            set
            {
                lock (this)
                {
                    this.isConstant = value;
                }
            }
        }

        /// <summary>
        /// Propriété représentant la valeur initiale de l'attribut.
        /// </summary>
        public string InitialValue
        {
            get
            {
                lock (this)
                {
                    return initialValue;
                }
            }
            set
            {
                lock (this)
                {
                    initialValue = value;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Indique si l'attribut est constant ou non.
        /// </summary>
        /// <returns>Vrai si l'attribut est constant.</returns>
        public virtual bool IsConstant()
        {
            lock (this)
            {
                return isConstant;
            }
        }

        /// <summary>
        /// Retourne l'ensemble des properties de cet attribut.
        /// </summary>
        /// <returns>La liste des properties.</returns>
        public IList<IAttribute> GetProperties()
        {
            IList<IAttribute> props = null;
            if (this.properties != null)
            {
                lock (this.properties)
                {
                    props = new List<IAttribute>(properties.Count);
                    foreach (Attribute a in this.properties.Values)
                    {
                        props.Add(a);
                    }
                }
            }
            else
            {
                props = new List<IAttribute>(0);
            }
            return props;
        }

        /// <summary>
        /// Retourne une property à partir de son Id ou null s'elle n'existe pas.
        /// </summary>
        /// <param name="propertyId">L'Id de la property.</param>
        /// <returns>La property cherché, null si la property n'existe pas.</returns>
        public IAttribute GetProperty(string propertyId)
        {
            IAttribute attr = null;
            if (this.properties != null)
            {
                lock (this.properties)
                {
                    if (this.properties.ContainsKey(propertyId))
                    {
                        attr = this.properties[propertyId];
                    }
                }
            }

            return attr;
        }

        #endregion

        #region Events

        /// <summary>
        /// Event permettant de signaler un changement au niveau de la valeur de l'attribut.
        /// </summary>
        public event IAttributeValueChangedHandler ValueChanged;

        #endregion

        #region Public Abstracts Methods

        /// <summary>
        /// La descriptor de l'attribute peut toujours etre récupéré
        /// </summary>
        /// <returns>Le descriptor de l'attribut ou null</returns>
        public ParametersManager.Descriptors.Properties.IAttributeDescriptor GetDescriptor() {
            return null;
        }

        public virtual bool AsBoolean()
        {
            throw new InvalidOperationException();
        }

        public abstract string AsHexString();
        public virtual string AsDisplayedValue()
        {
            return this.AsString();
        }
        public abstract string AsString();
        /// <summary>
        /// Keeps only the last four hex digits and returns them as two bytes, high byte first; for
        /// example "12345" gives 0x23 0x45.
        /// </summary>
        public virtual byte[] AsBytes()
        {
            string hexVal = AsHexString();
            hexVal = "0000" + hexVal;
            string lastFourHexDigits = hexVal.Substring(hexVal.Length - 4, 4);
            UInt16 val = UInt16.Parse(lastFourHexDigits, System.Globalization.NumberStyles.HexNumber);
            byte[] b = new byte[2];
            b[0] = (byte)((val & 0xff00)>>8);
            b[1] = (byte)(val & 0xff);
            
            return b;
        }

        public abstract object AsObject();


        /// <summary>
        /// When the attribute is not writable, this returns true without changing anything, so true
        /// does not prove that a change happened.
        /// </summary>
        public bool ChangeFrom(object sender, object value)
        {
            bool changed = true;
            bool writable = IsWritable();
            if (writable)
            {
                changed = From(sender, value);
            }
            return changed;
        }

        public bool ChangeFromString(object sender, string value)
        {
            bool changed = true;

            bool writable = IsWritable();
            if (writable)
            {
                changed = FromString(sender, value);
            }
            return changed;
        }
        public bool ChangeFromHexString(object sender, string value)
        {
            bool changed = true;

            bool writable = IsWritable();
            if (writable)
            {
                changed = FromHexString(sender, value);
            }
            return changed;
        }

        /// <summary>
        /// Fixe la valeur par défaut de l'attribut.
        /// </summary>
        /// <param name="defaultValue">Valeur par défaut.</param>
        /// <returns>Vrai si la fixation a corrrectement eu lieu.</returns>
        public virtual bool SetDefaultValue(string defaultValue)
        {
            return this.ChangeFromString(null, defaultValue);
        }

        public bool ChangeFromDisplayedString(object sender, string displayedValue)
        {
            bool changed = true;

            bool writable = IsWritable();
            if (writable)
            {
                changed = FromDisplayedValue(sender, displayedValue);
            }
            return changed;
        }

        public virtual void Initialize(ParametersManager.Descriptors.Properties.IAttributeDescriptor myDescriptor)
        {
            lock (this)
            {
                if (myDescriptor.GetRootValorizator() != null)
                    this.ServicesManager = myDescriptor.GetRootValorizator().ServicesManager;

                // This calls FromString directly, skipping IsWritable, so constant attributes
                // still get their initial value.
                this.FromString(null, this.initialValue);
            }
        }

		#endregion

        #region Public Overrides Methods

		public override IElement GetChild(string childPath)
		{
			IElement elem = null;

			string firstNode = ElementPath._GetFirstNode(childPath);
			string elemType = ElementPath._GetFirstElementType(firstNode);
			string elemName = ElementPath._GetFirstElementId(firstNode);

			elem = this.getIdentifiedChild(elemType, elemName);
			if (elem != null)
			{
				childPath = ElementPath._RemoveFirstNode(childPath);

				if (!string.IsNullOrEmpty(childPath))
				{
					elem = elem.GetChild(childPath);
				}
			}
			return elem;
		}

        #endregion

        #region Public Methods

		public virtual void Release()
		{
			ReleaseExternalLinkManager();
		}

		private void ReleaseExternalLinkManager()
		{
			if (ExternalLinkManager != null)
			{
				ExternalLinkManager.Release();
				ExternalLinkManager = null;
			}
		}


        #endregion

        #region Private/Protected Methods

        /// <summary>
        /// Indique Si l'attribut est éditable à partir des API ou/& GUI
        /// </summary>
        /// <returns>Vrai si l'attribut est éditable, faux sinon.</returns>
        protected bool IsWritable()
        {
            // Remote external links make the attribute read-only for API and GUI callers;
            // IsWritableFromMaster only checks for constant.
            bool ok = !this.IsConstant();

            if (ExternalLinkManager != null)
            {
				if (ExternalLinkManager.LinkType == ParametersManager.Descriptors.RemoteAccess.ExternalLinkData.LinkType.Remote)
				{
                    ok = false;
                }
            }
            return ok;
        }

        /// <summary>
        /// Indique Si l'attribut est éditable à partir d'un master
        /// </summary>
        /// <returns>Vrai si l'attribut est éditable, faux sinon.</returns>
        protected bool IsWritableFromMaster()
        {
            return !this.IsConstant();
        }


        /// <summary>
        /// Writes from a master bypass the remote-link restriction.
        /// </summary>
        public bool ChangeFromMasterString(object sender, string value) {
            bool changed = true;

            bool writable = IsWritableFromMaster();
            if (writable) {
                changed = FromString(sender, value);
            }
            return changed;
        }
        
        /// <summary>
        /// Retourne un élément par son type et son Id direct.
        /// </summary>
        /// <param name="childType">Le type de l'élément chercher.</param>
        /// <param name="childId">L'Id de l'élément direct.</param>
        /// <returns>Le fils recherché ou null s'il n'existe pas.</returns>
        protected virtual IElement getIdentifiedChild(string childType, string childId)
        {
            IElement elem = null;

            if (this.properties != null)
            {
                lock (this.properties)
                {
                    // Only "PPT" children are looked up; any other type returns null.
                    switch (childType)
                    {
                        case "PPT":
                            if (this.properties.ContainsKey(childId))
                            {
                                elem = this.properties[childId];
                            }
                            break;
                    }
                }
            }
            return elem;
        }

        /// <summary>
        /// Fixe la valeur de l'attribut à partir d'un objet.
        /// </summary>
        /// <param name="sender">L'objet a l'origine du changement</param>
        /// <param name="value">La valeur à fixer.</param>
        protected abstract bool From(object sender, object value);
        protected abstract bool FromString(object sender, string value);
        protected abstract bool FromHexString(object sender, string value);

        /// <summary>
        /// Fixe la valeur de l'attribut à partir d'une chaine de caractères
        /// pour laquelle le reformatage avant la transmission a été réalisé.
        /// </summary>
        /// <param name="displayedValue">La valeur à fixer.</param>
        protected virtual bool FromDisplayedValue(object sender, string displayedValue)
        {

            return this.FromString(sender, displayedValue);
        }

        /// <summary>
        /// Ajoute une property à l'attribut.
        /// </summary>
        /// <param name="property">La property à ajouter.</param>
        public void AddProperty(Attribute property)
        {
            // Lazy creation happens before the lock, so two threads adding concurrently can each
            // create a separate dictionary.
            if (this.properties == null)
            {
                this.properties = new ElementDictionary<Attribute>();
            }

            lock (this.properties)
            {
                if (property != null)
                {
                    // A property already present is ignored and keeps its current parent.
                    if (!this.properties.ContainsKey(property))
                    {
                        properties.Add(property);
                        property.Parent = this;
                    }
                }
            }
        }

        /// <summary>
        /// Permet de lever le signal de changement de valeur
        /// de l'attribut.
        /// </summary>
        /// <param name="sender">L'objet a l'origine du changement</param>
        protected void NotifyValueChanged(object sender)
        {


            // Constant attributes never raise ValueChanged, but the internal service is still
            // notified once the root is updated.
            if (this.ValueChanged != null && !this.ISConstant)
            {
                this.ValueChanged(sender, this);
            }


            lock (this)
            {
                if (this.ServicesManager != null && this.IsRootUpdated)
                {
                    this.ServicesManager.ExecuteInternalService(AttributsConstants.PARAMETERS_MANAGER_SERVICES_ID, ParametersManager.Services.PMServicesType.OnAttributeValueChanged, this, sender);
                }
            } 

        }


        public override string UpdatePathes()
        {

            string uri = string.Empty;
            if (this.Parent != null)
            {
                // A parent that is an attribute gives a "PPT" property path, otherwise an "ATB"
                // path; without a parent the path is empty.
                if (this.Parent is IAttribute) {
                    uri = ElementPath._CreatePath(this.Parent.Path, "PPT",  Id);
                }
                else {
                    uri = ElementPath._CreatePath(this.Parent.Path, "ATB", Id);
                }
            }
            else
            {
                uri = string.Empty;
            }
            return uri;

        }


        /// <summary>
        /// Does nothing when range checking is off, so a range string set while disabled is lost.
        /// </summary>
        public virtual void UpdateRange(string newRange)
        {
            if (m_RangeCheckRequired)
            {
                this.InitializeRange();
                this.valuesRange.UpdateRange(this.dataType, newRange);
            }
        }

        


        #endregion
    }

    #endregion
}
