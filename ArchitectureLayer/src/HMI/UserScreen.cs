using System;
using System.Windows.Forms;
using System.ComponentModel;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ArchitectureLayer.Properties;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using Tools;

namespace ArchitectureLayer.HMI
{
    [ToolboxItem(false)]
    public class UserScreen : UserControl, IDomainScreen
    {
        #region Attributs
        /// <summary>
        /// This attribut is a simple Reference to the <see cref="GraphicalService"/> that owns this screen. This service will be called for maintenance operations, if the screen has to be destroyed by anyone.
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

        /// <summary>
        /// When false, Release asks BeforeClosing, and closing is refused until that returns true.
        /// </summary>
        bool canBeClosed = true;
        bool displayWarningBeforeClosing = false;
        #endregion

        #region Constructeurs
        /// <summary>
        /// Creates a Screen. (This constructor is necessary for designer).
        /// </summary>
        public UserScreen()
            : base()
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
            bool canBeReleased = CanRelease();
            if (canBeReleased)
            {
                // The result reflects the closing check as well as the lock count, so a screen
                // with no locks can still refuse to release.
                canBeReleased = Release();
            }
            else
            {
                releaseIsRequired = true;
            }
            return canBeReleased;
        }
        /// <summary>
        /// Call this method in order to indicate that an active action (or a process) is being executed and that the TU must not be destroyed.
        /// </summary>
        protected void IncreaseLocks()
        {
            locksCount++;
        }
        /// <summary>
        /// Call this method in order to indicate that an active action (or a process) is finished and that this TU can be destroyed if needed.
        /// </summary>
        protected void DecreaseLocks()
        {
            if (locksCount != 0)
            {
                locksCount--;
            }
            if (locksCount == 0)
            {
                if (releaseIsRequired)
                {
                    // The container is kept before Release clears it, so OnReadyToRelease is
                    // sent once the close has succeeded.
                    IScreenContainer container = screenContainer;
                    if (Release() && container != null)
                    {
                        container.OnReadyToRelease();
                    }
                }
            }
        }

        /// <summary>
        /// This method destroys the screen.
        /// </summary>
        protected bool Release()
        {
            // The warning is shown before BeforeClosing is asked. That result is stored, so a
            // later Release skips the check once it has succeeded.
            if (!CanBeClosed)
            {

                if (DisplayWarningBeforeClosing)
                {
                    MessageBox.Show(Resources.CLOSURE_WARNING_MESSAGE, Resources.CLOSURE_BOX_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                CanBeClosed = BeforeClosing();
            }

            if (CanBeClosed)
            {
                DestroyLayout();
                // Unlike Screen, a missing owner is tolerated, so releasing a screen that was
                // never initialized does not throw.
                if (owner != null)
                {
                    owner.ScreenReleased(this);
                }
                screenContainer = null;
                owner = null;
            }
            return CanBeClosed;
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
            isDisplayed = true;
            screenContainer = container;
            BuildLayout(context);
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

        protected virtual bool CanBeClosed
        {
            get { return canBeClosed; }
            set { canBeClosed = value; }
        }
        protected virtual bool DisplayWarningBeforeClosing
        {
            get { return displayWarningBeforeClosing; }
            set { displayWarningBeforeClosing = value; }
        }
        protected virtual bool BeforeClosing()
        {
            return true;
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
                if (screenContainer != null)
                {
                    screenContainer.RequestToReleaseScreen();
                }
            }
            else
            {
                Releasing();
            }
        }

        /// <summary>
        /// The parameter order here differs from Screen.SetPresenterProperty. Callers passing
        /// positional arguments get name and value swapped.
        /// </summary>
        public virtual void SetPresenterProperty(string type, string propertyValue, string propertyName)
        {
        }

        public virtual void Removing()
        {
        }

        public delegate void OnLayoutDelegate(LayoutEventArgs e);
        protected override void OnLayout(LayoutEventArgs e)
        {
            OnLayoutDelegate method = new OnLayoutDelegate(base.OnLayout);
            // Layout requested from another thread is marshalled to the UI thread with a blocking
            // Invoke. It can deadlock if the UI thread is waiting on the caller.
            if (InvokeRequired)
            {
                Invoke(method, new object[] { e });
            }
            else
            {
                base.OnLayout(e);
            }
        }
    }
}
