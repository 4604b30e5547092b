/*
 * Registers this service's screen with a GUI provider whenever the base GraphicalService asks for
 * a new screen, timing each registration and writing the elapsed seconds to debug output. Both
 * overloads pass the inherited id to the provider and return its success flag unchanged.
 */
using System;
using System.Drawing;
using System.Diagnostics;

using GUIManager.Interfaces.GUIProvider;

using GUILibraryInterfaces.BaseClassContainer;

using ArchitectureLayer.HMI;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;

namespace GUIManager.Services
{

    [DefaultService(true)]
    public class GUIGraphicalService : GraphicalService
    {
        #region Private Fields

        private IDomainScreen screen;

        private IGUIProvider uiProvider;

        #endregion

        private delegate void SetPanelDelegate(System.Windows.Forms.Control panel);



        #region Cosntructors

        // méthode pour créer une autre instance

        public GUIGraphicalService(IGUIProvider guiProvider, string serviceId, IServiceOwner serviceOwner, IPanelContainer panelToLoad)
            : base(serviceId, serviceOwner)
        {
            // The provider is the one collaborator kept, and every screen registration goes
            // through it.
            this.uiProvider = guiProvider;
        }


        #endregion

        #region Private Method

        /// <summary>
        /// A false result from the provider passes straight back to the base class.
        /// </summary>
        protected override bool InstanciateNewScreen()
        {
            DateTime dtStart = DateTime.Now;
            // Elapsed time is measured with wall-clock time, so a clock change during registration
            // skews the logged figure.
            bool instanciated = this.uiProvider.RegisterViewToDisplay(this.id);
            DateTime dtEnd = DateTime.Now;
            TimeSpan span = dtEnd - dtStart;

            // Debug.WriteLine is conditional on DEBUG, so release builds still time the call but
            // log nothing.
            Debug.WriteLine("GUIGraphicalService::InstanciateNewScreen : " + this.id + " Time : " + span.TotalSeconds);

            return instanciated; 
        }

        /// <summary>
        /// The provider call assigns controlSize, which satisfies the out parameter before return.
        /// </summary>
        protected override bool InstanciateNewScreen(out Size controlSize)
        {
            DateTime dtStart = DateTime.Now;
            // Same as the overload above, but the provider also reports the size of the registered
            // control.
            bool instanciated = this.uiProvider.RegisterViewToDisplay(this.id, out controlSize);
            DateTime dtEnd = DateTime.Now;
            TimeSpan span = dtEnd - dtStart;

            Debug.WriteLine("GUIGraphicalService::InstanciateNewScreen : " + this.id + " Time : " + span.TotalSeconds);

            return instanciated;
        }

        #endregion
    }
}
