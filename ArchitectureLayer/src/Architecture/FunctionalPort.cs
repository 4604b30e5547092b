/*
 * Base for a port that an element publishes, holding its owner, its id and whether it has been
 * initialized. Initialize marks the port ready and raises Initialized. A handler added later is
 * called at once, so a subscriber never misses that the port is ready. Release clears the flag,
 * runs the subclass's DoRelease, raises Releasing, and then drops the owner.
 */
namespace ArchitectureLayer.Architecture
{
    public abstract class FunctionalPort : IFunctionalPort
    {
        protected string portType = string.Empty;
        protected IArchitectureElement owner;
        protected string id;

        private bool isInitialized;
        
        protected FunctionalPort(IArchitectureElement portOwner)
        {
            owner = portOwner;
            isInitialized = false;
        }

        /// <summary>
        /// Returns the runtime type's full name, so each concrete subclass reports its own name.
        /// </summary>
        public string PortType
        {
            get
            {
                return this.GetType().FullName;
            }
        }

        protected abstract void DoRelease();

        public void Initialize()
        {
            isInitialized = true;

            if (internalInitialized != null)
            {
                internalInitialized(this);
            }
        }

        /// <summary>
        /// Releasing is raised after DoRelease and before the owner is cleared, so handlers such as
        /// Brick's can still read Owner.
        /// </summary>
        public void Release()
        {
            isInitialized = false;
            DoRelease();

            if (Releasing != null)
            {
                Releasing(this);
            }

            this.owner = null;
        }

        public IArchitectureElement Owner
        {
            get
            {
                return owner;
            }
        }

        /// <summary>
        /// Brick overwrites this with the id from the ProvidedPort attribute when it registers the
        /// port.
        /// </summary>
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public event IReleasingHandler Releasing;

        /// <summary>
        /// A handler added after the port is initialized is called at once
        /// </summary>
        public event InitializedHandler Initialized
        {
            add
            {
                if (isInitialized)
                {
                    value(this);
                }
                internalInitialized += value;
            }
            remove
            {
                internalInitialized -= value;
            }
        }

        /// <summary>
        /// The backing event for Initialized; it lets the add accessor check isInitialized before
        /// storing the handler.
        /// </summary>
        private event InitializedHandler internalInitialized;
    }
}
