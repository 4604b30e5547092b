using System;
using System.Windows.Forms;
using System.ComponentModel;
using ArchitectureLayer.Architecture;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using ArchitectureLayer.Services;
using DataBaseAccess;

namespace ArchitectureLayer.HMI
{
    /// <summary>
    /// Release must only run once: owner is dereferenced and then set to null, so a second Release
    /// throws.
    /// </summary>
    [Serializable]
    [ToolboxItem(false)]
    public class Screen : ComControl, IDomainScreen
    {        

        #region Attributs
        /// <summary>
        /// This attribut is a simple Reference to the <see cref="ArchitectureLayer.Services.GraphicalService"/> that owns this screen. This service will be called for maintenance operations, if the screen has to be destroyed by anyone.
        /// </summary>
        protected GraphicalService owner = null;

        /// <summary>
        /// This attribut keeps the reference of the framework over the screen, in order to place it in the Techno Layer. 
        /// <br></br>
        /// This reference may be <b>null</b>.
        /// </summary>
        private IScreenContainer screenContainer = null;

        /// <summary>
        /// This flag indicates if this screen is currently diaplayed or not.
        /// </summary>
        private volatile bool isDisplayed = false;

        /// <summary>
        /// Flag to notify if a release is required.
        /// </summary>
        private volatile bool releaseIsRequired = false;

        /// <summary>
        /// A number which defines how many objects are keeping locks on this element.
        /// </summary>
        private volatile uint locksCount = 0;
        #endregion

        #region Constructeurs
        /// <summary>
        /// Creates a Screen. (This constructor is necessary for designer).
        /// </summary>
        public Screen()
            : base()
        {
        }
        public Screen(string text)
            : base(text)
        {
        }
        public Screen(string text, int left, int top, int width, int height)
            : base(text, left, top, width, height)
        {
        }
        public Screen(Control parent, string text)
            : base(parent, text)
        {
        }
        public Screen(Control parent, string text, int left, int top, int width, int height)
            : base(parent, text, left, top, width, height)
        {
        }
        #endregion

        #region HMI Managing Members
        /// <summary>
        /// Tries to release the screen.
        /// <br></br>
        /// If active actions are currently running and the screen cannot be released, a special flag is set in order to release it as soon as possible.
        /// </summary>
        /// <returns>If the screen can be released immediatly, returns true. Otherwise returns false.</returns>
        public bool Releasing()
        {
            bool canBeReleased;
            lock (this)
            {
                canBeReleased = CanRelease();
                if (!canBeReleased)
                {
                    // The release is deferred. DecreaseLocks performs it when the last lock is
                    // released.
                    releaseIsRequired = true;
                }
            }
            if (canBeReleased)
            {
                Release();
            }
            return canBeReleased;
        }
        /// <summary>
        /// Call this method in order to indicate that an active action (or a process) is being executed and that the TU must not be destroyed.
        /// </summary>
        protected void IncreaseLocks()
        {
            // The increment is done under a lock so that concurrent callers cannot lose counts.
            lock (this)
            {
                locksCount++;
            }
        }
        /// <summary>
        /// Call this method in order to indicate that an active action (or a process) is finished and that this TU can be destroyed if needed.
        /// </summary>
        protected void DecreaseLocks()
        {
            // The count stays at zero on unbalanced calls. Reaching zero with a pending request
            // releases the screen and tells the container.
            bool mustRelease = false;
            IScreenContainer container = null;
            lock (this)
            {
                if (locksCount != 0)
                {
                    locksCount--;
                }
                if (locksCount == 0 && releaseIsRequired)
                {
                    releaseIsRequired = false;
                    container = screenContainer;
                    mustRelease = true;
                }
            }
            if (mustRelease)
            {
                Release();
                // screenContainer is read before Release clears it.
                if (container != null)
                {
                    container.OnReadyToRelease();
                }
            }
        }

        /// <summary>
        /// This method destroys the screen.
        /// </summary>
        private void Release()
        {
            DestroyLayout();
            // Throws if Initialize was never called, because owner is still null.
            owner.ScreenReleased(this);
            screenContainer = null;
            owner = null;
        }
        /// <summary>
        /// This method tells if the screen can be realeased. If some locks remain, this element cannot be released immediatly. It should be releaseed using the <see cref="Releasing"/> method
        /// </summary>
        /// <returns>A boolean to indicate if the element can be released.</returns>
        private bool CanRelease()
        {
            bool canRelease;
            lock (this)
            {
                canRelease = (locksCount == 0);
            }
            return canRelease;
        }
        #endregion

        #region IScreen Members
        /// <summary>
        /// This method tells the screen to display itself fully.
        /// </summary>
        /// <param name="context">A string containing the context in which this screen has to load itself.</param>
        public void Display(IScreenContainer container, String context)
        {
            // Marks the screen as displayed. Unload then goes through the container instead of
            // releasing directly.
            isDisplayed = true;
            screenContainer = container;
            BuildLayout(context);
        }
        public void SetPresenterProperty(string type, string propertyName, string propertyValue)
        {
        }
        #endregion

        #region Specific Hooks
        /// <summary>
        /// This method should be overrided to create all needed Informations.
        /// <p>Call the <see cref ="Architecture.Element.RegisterInformation"/> member to register these informations like in the following example.</p> 
        ///  <blockquote>
        ///         <code>
        /// Information info = new Information(DATA_INFORMATION);
        /// RegisterInformation(info);
        /// </code>
        ///</blockquote>
        /// </summary>
        /// <seealso cref="Architecture.Element"/>
        /// <seealso cref="Architecture.Element.RegisterInformation"/>
        protected virtual void BuildLayout(string context)
        {
        }
        /// <summary>
        /// This method should be overrided to destroy all created Informations.
        /// <br></br>
        /// <p>Call the <see cref ="Architecture.Element.UnregisterInformation"/> member to unregister the Informations like in the following example.
        /// <blockquote>
        ///         <code>
        /// UnregisterInformation(DATA_INFORMATION);
        /// </code>
        ///</blockquote>
        /// </p>
        /// <seealso cref="Architecture.Element"/>
        /// <seealso cref="Architecture.Element.UnregisterInformation"/>
        /// </summary>
        protected virtual void DestroyLayout()
        {
        }

        /// <summary>
        /// This method is called when a unload request is fired by the HMI layer.
        /// </summary>
        protected virtual void StopAllActions()
        {
        }
        #endregion

        public virtual void Initialize(GraphicalService graphicalService)
        {
            owner = graphicalService;
        }
        public void Unload()
        {
            StopAllActions();
            if (isDisplayed)
            {
                // Not guarded against null: a null container passed to Display makes this throw.
                screenContainer.RequestToReleaseScreen();
            }
            else
            {
                Releasing();
            }
        }
        public virtual void Removing()
        {
        }
    }
}
