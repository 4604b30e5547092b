/*
 * Adds a simulator tab to the GUI manager's tabs panel and keeps that tab supplied with the
 * parameters-manager ports found in the loaded architecture. PrepareToInitialize registers the
 * function-manager brick as an initialization dependency, so its port exists when Initializing
 * looks up the GUI manager and function provider ports and loads the debug functions model. Start
 * adds the tab page once and fills the shared parametersManagerPorts list. OnArchitectureUpdated
 * refreshes that list and tells the panel. BeforeRelease unloads the model, unsubscribes from the
 * kernel and removes the tab before dropping its references.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Diagnostics;

using KernelInterfaces.Architecture;

using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using ParametersManager.Architecture;

using GUIManager.Architecture;
using GUILibraryInterfaces.BaseClassContainer;

using System.Xml.Schema;

namespace Simulator
{
    public partial class SimulatorBrick : Brick
    {
        #region consts

        //TAB PAGE
        private const string titlePath = "#FunctionModule#FunctionModule.CD.ParameterModel|MDL#DebugFunctions|CFG#DeviceView_TabsPanel_TabPage_SimulatorTabPage|PRM#DeviceView_TabsPanel_TabPage_SimulatorTabPage_Description|ATB#DeviceView_TabsPanel_TabPage_SimulatorTabPage_Title";

        /// <summary>
        /// Like titlePath, this is appended to kernel.DomainId in LoadSimPanel; the two paths
        /// differ only in their last attribute segment.
        /// </summary>
        private const string bitmapPath = "#FunctionModule#FunctionModule.CD.ParameterModel|MDL#DebugFunctions|CFG#DeviceView_TabsPanel_TabPage_SimulatorTabPage|PRM#DeviceView_TabsPanel_TabPage_SimulatorTabPage_Description|ATB#DeviceView_TabsPanel_TabPage_SimulatorTabPage_BitmapFilePath";


        /// <summary>
        /// The same page id is used to add the tab page and to remove it in UnLoadSimPanel, so both
        /// calls refer to one page.
        /// </summary>
        private const string pageId = "SimulatorTabPage";
        /// <summary>
        /// This must match the Panel id inside panelDef, because the SetFunctionalProperty calls
        /// reach the panel through this id.
        /// </summary>
        private const string panelId = "DeviceView.TabsPanel.SimulatorPanel";

        /// <summary>
        /// View definition given to LoadGraphicalViews; it maps panelId to SimulatorFunctionalPanel
        /// in Simulator.dll, and that panel later receives the ParametersManagerPorts property.
        /// </summary>
        private const string panelDef =
            @"<GUIModule xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xsi:noNamespaceSchemaLocation=""..\..\Schemas\CommonFmk\CommonDomain\GUIManager\CD.GUI.ViewsSchema.xsd""><Panels><Panel id=""DeviceView.TabsPanel.SimulatorPanel"" assembly=""Simulator.dll"" className=""Simulator.SimulatorFunctionalPanel"" isDialogBox=""false""/></Panels><Views></Views></GUIModule>";

        #endregion

        #region privates fields

        /// <summary>
        /// Function provider port of the function-manager brick, set in Initializing; while it is
        /// null, no model is loaded and no tab is added.
        /// </summary>
        IFunctionalPort functionManagerFunctionalPort = null;
        /// <summary>
        /// Kept from PrepareToInitialize, where it is registered as the initialization dependency.
        /// </summary>
        Brick functionManagerBrick = null;

        /// <summary>
        /// LoadSimPanel passes this list object to the panel, and UpdateParametersManagerPorts
        /// clears and refills it in place instead of replacing it.
        /// </summary>
        List<IParametersManagerPort> parametersManagerPorts = new List<IParametersManagerPort>();

        /// <summary>
        /// Port of the first GUIManagerBrick found; while it is null, LoadSimPanel adds nothing and
        /// BeforeRelease skips removing the tab.
        /// </summary>
        IGUIManagerPort guiManagerFunctionalPort = null;

        /// <summary>
        /// Stays true until the list has been filled once, by Start or by OnArchitectureUpdated, so
        /// Start does not repeat a scan the architecture event already made.
        /// </summary>
        private bool bUpdateParametersManagerPorts = true;
        /// <summary>
        /// Keeps the tab page from being added twice; it stays false while either port is missing,
        /// so each later Start tries again.
        /// </summary>
        private bool bSimulatorPageLoadedInTabPanel = false;

        /// <summary>
        /// UI owner named "Simulator" used to load and unload the graphical views; adding and
        /// removing the tab page use a separate "System" owner.
        /// </summary>
        private OwnerUI ownerUI = null;

        #endregion

        #region constructor
        public SimulatorBrick()
        {
            ownerUI = new OwnerUI(this, "Simulator");
        }
        #endregion

        #region Brick members

        protected override void Loading( XmlDocument doc )
        {

        }

        protected override void Initializing()
        {
            // Both lookups rely on PrepareToInitialize having made the function-manager brick
            // initialize first; a missing port is only logged, and the later steps check for null.
            guiManagerFunctionalPort = GetGUIManagerFunctionalPort();
            if( guiManagerFunctionalPort == null )
            {
                Debug.WriteLine( "SIMULATOR: guiManagerFunctionalPort has not been loaded" );
            }

            // The ?. operator gives null when the element is missing or is not that concrete brick
            // type, so both cases reach the log below.
            functionManagerFunctionalPort = ( GetFunctionManagerBrick() as RENLAVO.FM.Architecture.FunctionsManagerBrick )?.functionsProvider;
            if( functionManagerFunctionalPort == null )
            {
                Debug.WriteLine( "SIMULATOR: functionManagerFunctionalPort has not been loaded" );
            }

            // This needs functionManagerFunctionalPort from the step above and does nothing when
            // it is null; the ArchitectureUpdated subscription that follows is removed in
            // BeforeRelease.
            LoadSimPanelData();

            ( ( Kernel )kernel ).ArchitectureUpdated +=new Action( OnArchitectureUpdated );
        }

        /// <summary>
        /// Runs before Initializing; when the function-manager brick is not found, an empty
        /// dependency list is registered.
        /// </summary>
        public override void PrepareToInitialize()
        {
            //necessaire de redefinir la methode Initialize afin de forcer l'initialisation des briques 
            //Function Manager (connexion des ports) avant la brique Simulator
            functionManagerBrick = GetFunctionManagerBrick();
            if( functionManagerBrick == null )
            {
                Debug.WriteLine( "SIMULATOR: functionManagerBrick has not been loaded" );
            }

            List<IArchitectureElement> lstArchitectureElementDependency = new List<IArchitectureElement>();
            if( functionManagerBrick != null )
            {
                lstArchitectureElementDependency.Add( functionManagerBrick );
            }

            //Enregistre la liste des élements d'architecture dependants pour assurer une bonne initialisation.
            kernel.ModulesManager.RegisterInitializationDependencies( this, lstArchitectureElementDependency );
        }

        protected override void LoadingData( XmlElement dataElement )
        {

        }

        protected override void Releasing()
        {

        }

        protected override void Saving( XmlElement savedDataElement )
        {

        }

        protected override void PortReleasing( string consumedPortId, IFunctionalPort releasingFunctionalPort )
        {
        }

        /// <summary>
        /// Undoes Initializing and Start: the model first, then the kernel event, then the tab, and
        /// finally the stored references.
        /// </summary>
        public override void BeforeRelease()
        {
            // Unload simulator functions from memory
            UnLoadSimPanelData();

            // Désabonnement à l'évènement
            ( ( Kernel )kernel ).ArchitectureUpdated -= new Action( OnArchitectureUpdated );

            // UnLoadSimPanel dereferences guiManagerFunctionalPort, so it only runs when the GUI
            // manager port was found during Initializing.
            if( guiManagerFunctionalPort != null )
            {
                UnLoadSimPanel();
            }

            // Clearing empties the same list object that was passed to the panel, before the field
            // itself is dropped.
            parametersManagerPorts.Clear();
            parametersManagerPorts = null;

            functionManagerFunctionalPort = null;
            guiManagerFunctionalPort = null;
            functionManagerBrick = null;
        }

        /// <summary>
        /// Adds the tab page on the first Start where both ports are available, then fills the
        /// ports list unless OnArchitectureUpdated already did.
        /// </summary>
        public override void Start()
        {
            //Added Panel to tabs panel
            if( ! bSimulatorPageLoadedInTabPanel )
            {
                bSimulatorPageLoadedInTabPanel = LoadSimPanel();
            }

            // Update l'ensemble des parameters manager ports liées à Simulateur
            // en assurant que cela n'a pas déja été réalisé par le biais du OnArchitectureUpdated
            if ( bUpdateParametersManagerPorts )
            {
                // If this throws, the flag stays true, so the next Start scans again.
                UpdateParametersManagerPorts();
                bUpdateParametersManagerPorts = false;
            }
        }

        public override void Stop()
        {
        }

        protected override void OnLoadContext( XmlElement elementContext )
        {

        }

        protected override void PortInitialized( string consumedPortId, IFunctionalPort initializedFunctionalPort )
        {

        }

        protected override void DomainInformationsListChanged( string domainId, List<string> addedInformations, List<string> removedInformations )
        {

        }

        protected override void RemoteDomainAdded( string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList )
        {

        }

        protected override void RemoteDomainRemoved( string removedRemoteDomainId )
        {

        }
        #endregion

        #region Gestion du Sim
        /// <summary>
        /// Retourne la brique Function Manager de l'architecture courante
        /// </summary>
        /// <returns></returns>
        private Brick GetFunctionManagerBrick()
        {
            // The brick id is the domain id followed by a fixed module path; a missing element, or
            // one that is not a Brick, gives null.
            string functionManagerBrickKeyId = kernel.DomainId + "#FunctionModule#FunctionModule.DD.UserFunctions";
            return kernel.ElementsProvider.GetElement( functionManagerBrickKeyId ) as Brick;
        }

        private IGUIManagerPort GetGUIManagerFunctionalPort()
        {
            IGUIManagerPort guiManagerPort = null;

            // When several GUI manager bricks exist, only the first is used; a null or empty
            // result leaves the port null.
            IList<GUIManagerBrick> guiManagerBricks = kernel.ElementsProvider.GetElements<GUIManagerBrick>();
            if( guiManagerBricks != null )
            {
                // Il doit y avoir une seule instance de la brique GUIManager
                if( guiManagerBricks.Count > 0 )
                {
                    guiManagerPort = guiManagerBricks[0].guiManagerPort;
                }
            }

            return guiManagerPort;
        }

        /// <summary>
        /// Chargement du modèle contenant les fonctions de calcul de debug.
        /// </summary>
        private void LoadSimPanelData()
        {
            // The Releasing handler is attached first, so if the provider is released,
            // functionsProvider_Releasing unloads the model and detaches itself.
            if( functionManagerFunctionalPort != null )
            {
                //lancement du module de calcul de debug
                functionManagerFunctionalPort.Releasing += new IReleasingHandler( functionsProvider_Releasing );

                // The model file is resolved in this brick's data folder and loaded under the
                // model name "DebugFunctions", the same name UnLoadSimPanelData unloads; the call
                // is made by method name on the provider's runtime type.
                string pathPM = kernel.GetFullAbsoluteDataPath( this, "UserFunctions.PM.xml" );
                InvokeMethod( functionManagerFunctionalPort, "LoadFunctionsModelFile", "DebugFunctions", pathPM, null );
            }
        }

        /// <summary>
        /// Ajout du panel dans Tabs Panel
        /// </summary>
        /// <returns></returns>
        private bool LoadSimPanel()
        {
            // Returns true only when both ports are present and every step below completed; Start
            // stores the result in bSimulatorPageLoadedInTabPanel.
            bool bLoaded = false;

            if( guiManagerFunctionalPort != null && functionManagerFunctionalPort != null )
            {
                // Loads panelDef first; it defines the panel that panelId names in the calls
                // below.
                guiManagerFunctionalPort.LoadGraphicalViews( ownerUI, panelDef );

                // Outer key is the editor name and inner key the PMId; here it holds one editor,
                // "Simulator", with one port.
                Dictionary<string, Dictionary<string, IParametersManagerPort>> pmPortsForAllEditors = new Dictionary<string, Dictionary<string, IParametersManagerPort>>();
                pmPortsForAllEditors.Add( "Simulator", new Dictionary<string, IParametersManagerPort>() );

                Dictionary<string, IParametersManagerPort> pmPortsForEditor = pmPortsForAllEditors["Simulator"];

                // Recupere le parameters manager port privée de Function Manager grace à Reflection
                BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField;
                // Reads the non-public instance field parametersManager of the provider's runtime
                // type and casts it directly, so a missing field or a value of another type raises
                // an exception here.
                IParametersManagerPort paramManagerPort = ( IParametersManagerPort )functionManagerFunctionalPort.GetType().InvokeMember( "parametersManager",
                                                                                                                                             bindFlags,
                                                                                                                                             null,
                                                                                                                                             functionManagerFunctionalPort,
                                                                                                                                             new object[] { } );
                // The dictionary was just created, so this check always passes here; it only
                // guards the Add against a duplicate PMId.
                if( !pmPortsForEditor.ContainsKey( paramManagerPort.PMId ) )
                {
                    pmPortsForEditor.Add( paramManagerPort.PMId, paramManagerPort );
                }

                // Positional payload for ADD_DEBUG_TAB_PAGE: editor name, panel id, page id, title
                // path, bitmap path and the ports map.
                object[] simulatorTabPageInfos = new object[]
								{
									"Simulator",
									panelId,
									pageId,
									kernel.DomainId + titlePath,
									kernel.DomainId + bitmapPath,
									pmPortsForAllEditors
								};

                guiManagerFunctionalPort.SetFunctionalProperty( new OwnerUI( this, "System" ), 
                                                                "DeviceView.TabsPanel",
                                                                "ADD_DEBUG_TAB_PAGE",
                                                                simulatorTabPageInfos );

                // Passes the shared list to the panel; it may still be empty here, because Start
                // fills it only after this method returns.
                guiManagerFunctionalPort.SetFunctionalProperty( panelId, "ParametersManagerPorts", parametersManagerPorts );

                bLoaded = true;
            }

            return bLoaded;
        }

        /// <summary>
        /// Unload du modèle contenant les fonctions de calcul
        /// </summary>
        private void UnLoadSimPanelData()
        {
            // With a null provider port this does nothing; otherwise the "DebugFunctions" model is
            // unloaded before the handler is detached.
            if( functionManagerFunctionalPort != null )
            {
                //Libère le module
                InvokeMethod( functionManagerFunctionalPort, "UnloadFunctionsModel", "DebugFunctions" );

                // A delegate built from the same method and target compares equal, so this removes
                // the handler added in LoadSimPanelData.
                functionManagerFunctionalPort.Releasing -= new IReleasingHandler( functionsProvider_Releasing );
            }
        }

        /// <summary>
        /// Unload du panel dans Tabs Panel
        /// </summary>
        private void UnLoadSimPanel()
        {
            // Removal needs only the editor name and pageId, which match the first and third
            // entries given to ADD_DEBUG_TAB_PAGE.
            object[] simulatorTabPageInfos = new object[]
								{
									"Simulator",
									pageId
								};
            guiManagerFunctionalPort.SetFunctionalProperty( new OwnerUI( this, "System" ),
                                                            "DeviceView.TabsPanel",
                                                            "REMOVE_DEBUG_TAB_PAGE",
                                                            simulatorTabPageInfos );

            // Views are unloaded after the tab page is removed, the reverse of the order in
            // LoadSimPanel.
            guiManagerFunctionalPort.UnLoadGraphicalViews( ownerUI );
        }

        /// <summary>
        /// Reuses UnLoadSimPanelData, which also removes this handler from the provider.
        /// </summary>
        private void functionsProvider_Releasing( IFunctionalPort releasingFunctionalPort )
        {
            UnLoadSimPanelData();
        }
		#endregion

        #region Invoke Method
        /// <summary>
        /// Finds a public method by name on the owner's runtime type and calls it with the
        /// arguments as given; the return value is passed back, or null for a void method.
        /// </summary>
        private object InvokeMethod( object owner, string methodName, params object[] arguments )
        {
            object result = null;

            Type ownerType = owner.GetType();
            //method to Invoke
            MethodInfo miInvoke = ownerType.GetMethod( methodName );

            //invoke method
            result = miInvoke.Invoke( owner, arguments );

            return result;
        }
        #endregion

        /// <summary>
        /// Recupere l'ensemble des Parameters Manager Ports dans l'architecture grace à Reflection.
        /// </summary>
        private void UpdateParametersManagerPorts()
        {
            // Clearing first means each call rebuilds the list from scratch and drops ports of
            // bricks that are no longer loaded.
            parametersManagerPorts.Clear();

            // - Recupere les parameters managers ports privées de Function Manager grace à Reflection
            BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField;
            // The walk goes kernel, then its modulesManager field, then loadedModules, then each
            // module's loadedBricks, all read as non-public instance fields.
            Type kernelType = Kernel.GetType();
            object modulesManager = kernelType.InvokeMember( "modulesManager",
                                                             bindFlags,
                                                             null,
                                                             Kernel,
                                                             new object[] { } );

            Dictionary<string, IArchitectureElement> loadedModules = ( Dictionary<string, IArchitectureElement> )modulesManager.GetType().InvokeMember( "loadedModules",
                                                                                                                                                       bindFlags,
                                                                                                                                                       null,
                                                                                                                                                       modulesManager,
                                                                                                                                                       new object[] { } );

            // Each loaded module needs a loadedBricks field of this dictionary type, or the
            // reflection read or the cast throws.
            foreach( IArchitectureElement module in loadedModules.Values )
            {
                Dictionary<string, IArchitectureElement> loadedBricksChild = ( Dictionary<string, IArchitectureElement> )module.GetType().InvokeMember( "loadedBricks",
                                                                                                                                                       bindFlags,
                                                                                                                                                       null,
                                                                                                                                                       module,
                                                                                                                                                       new object[] { } );

                foreach( IArchitectureElement child in loadedBricksChild.Values )
                {
                    // Only public instance fields are inspected; a field counts as a provided port
                    // when it carries the ProvidedPort attribute.
                    FieldInfo[] childFields = child.GetType().GetFields( BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetField );
                    foreach( FieldInfo field in childFields )
                    {
                        object[] portsAttributes = field.GetCustomAttributes( typeof( ArchitectureLayer.Architecture.Attributes.ProvidedPort ), true );
                        if( portsAttributes.Length > 0 )
                        {
                            IFunctionalPort port;
                            try
                            {
                                ArchitectureLayer.Architecture.Attributes.ProvidedPort attr = ( ArchitectureLayer.Architecture.Attributes.ProvidedPort )portsAttributes[0];
                                // Reads the field value by name; if the value is not an
                                // IFunctionalPort, the cast throws and is rethrown below with the
                                // field name.
                                port = ( IFunctionalPort )child.GetType().InvokeMember( field.Name,
                                                                                        BindingFlags.GetField,
                                                                                        null,
                                                                                        child,
                                                                                        new object[] { } );

                            }
                            catch( InvalidCastException )
                            {
                                throw new InvalidCastException( "Provided port of field '" + field.Name + "' does not implement :" + typeof( IFunctionalPort ) );
                            }

                            // A null port field stops the whole scan with an exception and leaves
                            // the list partly filled.
                            if( port == null )
                            {
                                throw new NullReferenceException( "Provided port of attribute'" + field.Name + "' has not been instanciated in the Loading method." );
                            }

                            //Recupere l'ensemble des ParametersManagerPorts
                            if( port is IParametersManagerPort )
                            {
                                // Only ports that also implement IParametersManagerPort are kept;
                                // for example, a brick with two provided-port fields, one of them
                                // a parameters manager, adds one entry.
                                parametersManagerPorts.Add( port as IParametersManagerPort );
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Methode appelé lorsque l'architecture change. Réinitialise les ports de parameter managers.
        /// </summary>
        private void OnArchitectureUpdated()
        {
            // Update l'ensemble des parameters manager ports liées à Simulateur
            UpdateParametersManagerPorts();

            // Prevert le TabsPanel that parameters port has changed
            if( guiManagerFunctionalPort != null )
            {
                // The panel reloads its models at once only while displayed; otherwise it reloads
                // at its next BuildLayout.
                guiManagerFunctionalPort.SetFunctionalProperty( panelId, "ParametersManagerPortsHasChanged", true );
            }

            // Clearing the flag here keeps a later first Start from scanning again.
            bUpdateParametersManagerPorts = false;
        }
    }
}
