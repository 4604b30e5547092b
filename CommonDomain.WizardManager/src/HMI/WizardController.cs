#region STANDARD ASSEMBLIES
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

#endregion

#region EXTERNAL ASSEMBLIES
using CommonDomain.WizardManager.Architecture;
using CommonDomain.WizardManager.Attributes;
using ParametersManager.Valorizations;
using CommonDomain.WizardManager.Common;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
#endregion

namespace CommonDomain.WizardManager.HMI
{
    /// <summary>
    /// WizardController - This Class Keeps track of Registerd WizardSet(s)
    /// </summary>
    public class WizardController
    {
        /// <summary>
        /// Null until InitializeWizardInfo is called; OnBeforeAction and OnAfterAction dereference
        /// it, so that call must come first.
        /// </summary>
        private IWizardProvider iWizardInfoPage = null; // UIServer Kernel will have to set this reference
        /// <summary>
        /// Rebuilt on each InitializeWizardParameters call and read back through
        /// GetWizardParameterInstance and GetPageActionId.
        /// </summary>
        private IWizardParameters iWizParams = null; // Keeps track of Parameters which are dependenct and valorized under MDL:< CurrentlyProcessedMDL >|CFG:CommonDomain.WizardManager.Wizards|PRM:CommonDomain.WizardManager.Wizards.< WizardPage >|ATB:< Parameters??? >        
        /// <summary>
        /// Maps each page parameter Id to its PanelId; entries are only added, never removed, so it
        /// carries over between initializations.
        /// </summary>
        private Dictionary<string, string> ScreenList = new Dictionary<string, string>();
        ///<summary>
        /// WizardController default constructor
        ///</summary>
        public WizardController()
        {
        }
        /// <summary>
        /// Wizard Panel Load/Unload Intiyalization
        /// </summary>
        /// <param name="wizardProvider">Implementation of IWizardProvider interface</param>
        /// <remarks>
        /// <code>
        /// An Example
        /// IConfiguration config = UIServerContext.Provider.DependenciesEngine.GetConfiguration("CommonDomain.WizardManager.Wizards.CreateSandS");
        /// IWizardProvider iWizardInfoPage = this as IWizardProvider;
        /// wizardController = new WizardController::WizardController();
        /// wizardController.InitializeWizardInfo(iWizardInfoPage);
        /// wizardController.InitializeWizardParameters(config, new WizardController.KernelGetFullAbsoluteBitmapsPath(GetFullAbsoluteBitmapsPath));
        /// WizardControl ctrlWizard = new WizardControl();
        /// ctrlWizard.InitializeWizardControl();
        /// List<FunctionalPanel> wizardScreenCollection = new List<FunctionalPanel>();
        /// wizardScreenCollection.Add(<NEW WizardPage_1__1>);
        /// wizardScreenCollection.Add(<NEW WizardPage_2__1>);
        /// wizardScreenCollection.Add(<NEW WizardPage_3__1>);
        /// wizardScreenCollection.Add(<NEW WizardPage_4__1>);
        /// ctrlWizard.LoadWizardPanel(wizardScreenCollection);
        /// /////// ABOVE CODE HAS TO BE EXECUTED For LOAD Event AND BELOW CODE for the UNLOAD EVENT
        /// ctrlWizard.UnLoadWizardControl(config);
        /// wizardController.UnInitializeWizardParameters(config);
        /// </code>
        /// </remarks>
        public void InitializeWizardInfo(IWizardProvider wizardProvider)
        {
            this.iWizardInfoPage = wizardProvider;
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so changes made by the caller show up
        /// here.
        /// </summary>
        public Dictionary<string, string> GetWizardScreensList()
        {
            return ScreenList;
        }


        /// <summary>
        /// OnBeforeAction - Will be invoked under wizardPage's before Actions(Load/Unload/Next/Previous).
        /// The control can be cancelled.
        /// </summary>
        /// <param name="e">CancelEventArgs</param>
        /// <param name="actionType">Indicates Which Action</param>
        /// <param name="pageId">Indicates the WizarRule Id</param>
        /// <param name="userData">The input can be set, so that is will be Obtained at After Action Invocation</param>
        public void OnBeforeAction(CancelEventArgs e,ACTIONTYPE actionType, string pageId, params Object[] userData)
        {
            // Passes the same CancelEventArgs straight to the provider, so a cancel set by the
            // provider is visible to the caller after return.
            iWizardInfoPage.OnBeforeAction(e, actionType, pageId, userData);
        }

        /// <summary>
        /// OnAfterAction - Will be invoked under after invocation of Wizard Button Actions(Load/Unload/Next/Previous)
        /// </summary>
        /// <param name="actionType">Indicates which Action</param>
        /// <param name="pageId">Indicates the WizardRuleId</param>
        /// <param name="userData">Input passed from OnBeforeAction</param>
        /// <returns>OuputData in return, if the consumer requires any(For the Current Action)</returns>
        public Object[] OnAfterAction(ACTIONTYPE actionType, string pageId, params Object[] userData)
        {
            // Whatever the provider returns is handed back unchanged, null included.
            return iWizardInfoPage.OnAfterAction(actionType, pageId, userData);
        }

        /// <summary>
        /// Turns a relative bitmap path from configuration into a full path before the file is
        /// checked for.
        /// </summary>
        public delegate string KernelGetFullAbsoluteBitmapsPath(string bitmapRelativePath);
        /// <summary>
        /// Initializes the Wizard Parameter by reading from the configuration(valorziated from dependency), this shall be used by Wizard Control's initialization
        /// </summary>
        /// <param name="configuration">A valid IConfiguration of a WizardSET(registered by the consumer)</param>
        /// <param name="getFullAbsoluteBitmapsPath">Handling the bitmap path by Passing a delegate pointing to UIServer Kernel GetApplicationDataPath()</param>
        internal void InitializeWizardParameters(IConfiguration configuration, KernelGetFullAbsoluteBitmapsPath getFullAbsoluteBitmapsPath)
        {
            // CAI00012392 : Clear WizrdParamters and Unregister value change handlers
            if (iWizParams != null)
            {
                // Unhooks the value-change handlers of the earlier initialization so a repeat call
                // does not subscribe twice and apply each change twice.
                UnInitializeWizardParameters(configuration);
            }
            // A new instance is made each time, so any reference obtained earlier through
            // GetWizardParameterInstance keeps the old values.
            iWizParams = new WizardParameters();
            iWizParams.BackLabel = configuration.GetAttribute(Constants._BACKLABEL).AsString();
            iWizParams.NextLabel = configuration.GetAttribute(Constants._NEXTLABEL).AsString();
            iWizParams.CancelLabel = configuration.GetAttribute(Constants._CANCELLABLE).AsString();
            iWizParams.FinishLabel = configuration.GetAttribute(Constants._FINISHLABEL).AsString();
            iWizParams.HelpLabel = configuration.GetAttribute(Constants._HELPLABEL).AsString();
            iWizParams.HelpPath = configuration.GetAttribute(Constants._HELPPATH).AsString();
            // A missing or unknown navigator value falls back to TableOfContents.
            iWizParams.HelpNavigator = GetHelpNavigator(configuration.GetAttribute(Constants._HELPNAVIGATOR));

            foreach (IParameter param in configuration.GetParameters())
            {
                IWizardAttributes wizardPageParamConfig = new WizardAttributes();
                // Read before the screen list is filled because the list stores this PanelId.
                wizardPageParamConfig.PanelId = param.GetAttribute(Constants._PANELID).AsString();
                // Populating the available screen(s) list
                if (!ScreenList.ContainsKey(param.Id))
                {
                    // For a duplicate parameter Id the first PanelId seen is kept.
                    ScreenList.Add(param.Id, wizardPageParamConfig.PanelId);   
                }


                // Null when there is no attribute, no file at the resolved path, or no delegate
                // and the raw path does not exist.
                wizardPageParamConfig.PageBitmap = GetPageBitmap(param.GetAttribute(Constants._BITMAP), getFullAbsoluteBitmapsPath);
                wizardPageParamConfig.Title = param.GetAttribute(Constants._TITLE).AsString();
                wizardPageParamConfig.Description = param.GetAttribute(Constants._DESCRIPTION).AsString();
                wizardPageParamConfig.SequenceLabel = param.GetAttribute(Constants._SEQUENCE_LABEL).AsString();
                wizardPageParamConfig.PageType = GetCurrentPageType(param.GetAttribute(Constants._PAGETYPE));
                // Button rules: Initial disables Back, Terminal disables Next, None and Central
                // keep both; Finish is shown exactly when Next is not, and Cancel is always on.
                bool IsBackEnable = true, IsNextEnable = true;
                if (wizardPageParamConfig.PageType == PAGETYPE.Initial)
                {
                    IsBackEnable = false;
                    // If several pages are typed Initial, the last one read becomes the
                    // InitialPage.
                    iWizParams.InitialPage = param.Id;
                }
                else if(wizardPageParamConfig.PageType == PAGETYPE.Terminal)
                    IsNextEnable = false;

                wizardPageParamConfig.NextButton = IsNextEnable;
                wizardPageParamConfig.BackButton = IsBackEnable;
                wizardPageParamConfig.CancelButton = true;
                wizardPageParamConfig.FinishButton = !IsNextEnable;
                
                
                wizardPageParamConfig.PreviousPage = param.GetAttribute(Constants._PREVIOUSPAGE).AsString();
                wizardPageParamConfig.NextPage = param.GetAttribute(Constants._NEXTPAGE).AsString();
                wizardPageParamConfig.HelpKeyword = param.GetAttribute(Constants._HELPKEYWORD).AsString();
                // Add throws on a duplicate parameter Id, since this dictionary is created fresh
                // on every call.
                iWizParams.WizardPageParamterCollection.Add(param.Id, wizardPageParamConfig);

                // Register for value changed here..
                Dictionary<string, IExtendedAttribute> x = param.GetAttributes();
                if (x != null)
                {
                    foreach (IAttribute attrib in x.Values)
                    {
                        // Every attribute of the page is watched, including ones SetAttributeValue
                        // ignores, such as the bitmap and page type.
                        attrib.ValueChanged += new IAttributeValueChangedHandler(attribute_ValueChanged);
                    }
                }
            }
        }

        /// <summary>
        /// UnInitializes the Wizard Parameter from the configuration, this shall be used by Wizard Control's unintialisation
        /// </summary>
        /// <param name="configuration">A valid IConfiguration of a WizardSET(registered by the consumer)</param>
        internal void UnInitializeWizardParameters(IConfiguration configuration)
        {
            foreach (IParameter param in configuration.GetParameters())
            {
                // UnRegister for value changed here..
                Dictionary<string, IExtendedAttribute> x = param.GetAttributes();
                if (x != null)
                {
                    foreach (IAttribute attrib in x.Values)
                    {
                        // Removing works because delegates bound to the same method and instance
                        // compare equal.
                        attrib.ValueChanged -= new IAttributeValueChangedHandler(attribute_ValueChanged);
                    }
                }
            }
            
        }

        /// <summary>
        /// The page and attribute ids come from the attribute path. A path whose page is not in the
        /// collection makes the indexer throw KeyNotFoundException.
        /// </summary>
        void attribute_ValueChanged(object sender, IAttribute attribute)
        {
            string strValue = attribute.AsString();
            string PageID = Utilities.GetAttributeValue(attribute.Path, Constants._PARAMETER_ATTRIB_ID);
            string AttribID = Utilities.GetAttributeValue(attribute.Path, Constants._ATTRIBUTE_ATTRIB_ID);
            // Only a few text attributes are copied. The button flags and PageType derived at
            // initialization do not follow later changes.
            iWizParams.WizardPageParamterCollection[PageID].SetAttributeValue(AttribID, strValue);
        }

        internal IWizardParameters GetWizardParameterInstance()
        {
            return this.iWizParams;
        }

        /// <summary>
        /// Loads the page bitmap from the path held by the page bitmap attribute
        /// </summary>
        /// <param name="pageBitmapAttribute">Page Bitmap Attribute Interface</param>
        /// <param name="getFullAbsoluteBitmapsPath">Delegate resolving the absolute bitmap path</param>
        /// <returns>Returns absolute page bitmap Image</returns>        
        private Image GetPageBitmap(IExtendedAttribute pageBitmapAttribute, KernelGetFullAbsoluteBitmapsPath getFullAbsoluteBitmapsPath)
        {
            string strPageBitMap = string.Empty;
            Image PageBitmap = null;
            if (pageBitmapAttribute != null)
            {
                strPageBitMap = pageBitmapAttribute.AsString();
                if (getFullAbsoluteBitmapsPath != null)
                {
                    strPageBitMap = getFullAbsoluteBitmapsPath(strPageBitMap);
                }
            }
            // With no attribute the path stays empty, File.Exists returns false for it, and no
            // image is loaded.
            if (File.Exists(strPageBitMap))
            {
                // Image.FromFile keeps the file locked for as long as the image is alive.
                PageBitmap = Image.FromFile(strPageBitMap);
            }
            return PageBitmap;
        }

        /// <summary>
        /// Retrieve Page Type information from PageType Attribute
        /// </summary>
        /// <param name="pageTypeAttribute">Parameter Attribute Interface</param>
        /// <returns>Returns Wizard Page Type</returns>
        private PAGETYPE GetCurrentPageType(IExtendedAttribute pageTypeAttribute)
        {
            // Unknown or missing values give None, which leaves both Back and Next enabled.
            PAGETYPE currentPageType = PAGETYPE.None;
            if (pageTypeAttribute != null)
            {
                switch (pageTypeAttribute.AsString())
                {
                    case Constants._PAGETYPE_NONE:
                        currentPageType = PAGETYPE.None;
                        break;
                    case Constants._PAGETYPE_INITIAL:
                        currentPageType = PAGETYPE.Initial;
                        break;
                    case Constants._PAGETYPE_CENTRAL:
                        currentPageType = PAGETYPE.Central;
                        break;
                    case Constants._PAGETYPE_TERMINAL:
                        currentPageType = PAGETYPE.Terminal;
                        break;
                }
            }
            return currentPageType;
        }

        /// <summary>
        /// Retrieve help info
        /// </summary>
        /// <param name="helpNavigateAttribute">Parameter Help Navigate Attribute Interface</param>
        /// <returns>Returns Help Info</returns>
        private HELPNAVIGATOR GetHelpNavigator(IExtendedAttribute helpNavigateAttribute)
        {
            HELPNAVIGATOR helpNavigateType = HELPNAVIGATOR.TableOfContents;
            if (helpNavigateAttribute != null)
            {
                switch (helpNavigateAttribute.AsString())
                {
                    case Constants._HELPNAVIG_ASSOCIATEINDEX:
                        helpNavigateType = HELPNAVIGATOR.AssociateIndex;
                        break;
                    case Constants._HELPNAVIG_FIND:
                        helpNavigateType = HELPNAVIGATOR.Find;
                        break;
                    case Constants._HELPNAVIG_INDEX:
                        helpNavigateType = HELPNAVIGATOR.Index;
                        break;
                    case Constants._HELPNAVIG_KEYWORDINDEX:
                        helpNavigateType = HELPNAVIGATOR.KeywordIndex;
                        break;
                    case Constants._HELPNAVIG_TABLEOFCONTENTS:
                        helpNavigateType = HELPNAVIGATOR.TableOfContents;
                        break;
                    case Constants._HELPNAVIG_TOPIC:
                        helpNavigateType = HELPNAVIGATOR.Topic;
                        break;
                    case Constants._HELPNAVIG_TOPICID:
                        helpNavigateType = HELPNAVIGATOR.TopicId;
                        break;
                }
            }
            return helpNavigateType;
        }

        // CAI00012204
        /// <summary>
        /// To get the pageID based on the action(like Next or Previous)
        /// </summary>
        /// <param name="pageAction">pageAction Next or Previous</param>
        /// <param name="CurrentPageId">current page id</param>
        /// <returns>Returns ID of the Next or Previous page w.r.t to the given page id</returns>
        internal string GetPageActionId(PAGEACTION pageAction, string CurrentPageId)
        {
            // Throws KeyNotFoundException when CurrentPageId is not a registered page. Both page
            // links follow later value changes.
            IWizardAttributes wizPgAttribs = this.iWizParams.WizardPageParamterCollection[CurrentPageId];
            switch (pageAction)
            {
                case PAGEACTION.Next:
                    return wizPgAttribs.NextPage;
                case PAGEACTION.Previous:
                    return wizPgAttribs.PreviousPage;
            }
            // Returned for any PAGEACTION value other than Next or Previous.
            return string.Empty;
        }       
    }
}
