/*
 * Lets the user switch the controller and expansion between Standard and Expert mode through a
 * dialog box. BeforeRun looks up the function manager, ExecuteFunction reads the controller's
 * IsStandardMode attribute, shows the "ChangeModeType" dialog with the current mode and, if the
 * user picked the other mode, writes the new value to both attributes and reapplies the topology.
 * AfterRun drops the function manager reference again.
 */
using System;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.FM.Architecture;
using GUILibraryInterfaces.DialogBox;


namespace TeSysTDTMChangeModeType.src
{
    /// <summary>
    /// ChangeModeType from UserFunctions to change modes between Standard and Expert
    /// </summary>
    public class ChangeModeType : FunctionService
    {
        #region Constants

        /// <summary>
        /// FunctionModel Id
        /// </summary>
        private const string _FunctionModelId = "ChangeModeTypeService"; 
        private const string _ServiceId = "ChangeModeTypeService";
        
        #endregion Constants

        #region Attributes

        /// <summary>
        /// SystemDevice Architecture brick
        /// </summary>
        private readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// Function manager brick
        /// </summary>
        private FunctionsManagerBrick functionManager = null;
        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner">IArchitectureLayer service owner</param>
        public ChangeModeType(IArchitectureElement serviceOwner) : base("ChangeModeTypeService", "ChangeModeTypeService", serviceOwner)
        {
            // The cast throws InvalidCastException when the owner is not a SystemDeviceBrick, so
            // this service can only be owned by one.
            this.systemDevice = (SystemDeviceBrick)serviceOwner;
        }
        #endregion Constructors

        #region Public methods

        
        #region Implementation of IFunctionAction

        public override bool BeforeRun(params object[] arguments)
        {
            // ExecuteFunction uses functionManager without a null check, so it relies on this
            // lookup having run first.
            this.functionManager = systemDevice.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>("TeSysT#FunctionModule#FunctionModule.DD.UserFunctions");
            return base.BeforeRun(arguments);
        }

        protected override bool ExecuteFunction()
        {
            //Read Attribute IsStandardMode
            var  IsStandardMode = systemDevice.ParametersManager.GetAttribute(@"MDL#Topology|CFG#System_Temp|CFG#CONTROLLER_Temp|PRM#CONTROLLER_Identification" +
                                                            @"|ATB#CONTROLLER_IsStandardMode");
            
            // When the attribute is not found, nothing is shown or changed and the method still
            // returns true.
            if (IsStandardMode != null)
            {
                // True means Standard. The text is compared case-insensitively, so "yes" gives
                // true while "NO" or any other text gives false (Expert).
                bool currentStatus = false;
                //Check the current Type
                    if (IsStandardMode.AsString().Equals("YES", StringComparison.OrdinalIgnoreCase))
                    {
                        //true for showing standard mode as selected
                        currentStatus = true;
                    }

                    //Call Customized DIALOG BOX
                    var selections = functionManager.DisplayComplexDialogBox("ChangeModeType", new object[] { currentStatus });

                    //check for the OK Button or Close

                    if ((selections != null) && (selections[0] is bool))
                    {


                        // Reached only when the dialog returned a bool as its first element. This
                        // re-reads the controller attribute that was read above, and the expansion
                        // attribute is fetched so both can be kept equal.
                        var controlTypeAttribute = systemDevice.ParametersManager.GetAttribute(@"MDL#Topology|CFG#System_Temp|CFG#CONTROLLER_Temp|PRM#C" +
                                                    @"ONTROLLER_Identification|ATB#CONTROLLER_IsStandardMode");
                        var expansionIsStandardMode = systemDevice.ParametersManager.GetAttribute(@"MDL#Topology|CFG#System_Temp|CFG#EXPANSION_Temp|PRM#" +
                        @"EXPANSION_Identification|ATB#EXPANSION_IsStandardMode");

                        //Check for dirty
                        if (currentStatus != (bool)selections[0])
                        {
                            // A true selection means Standard, so both attributes get "YES"; false
                            // means Expert and both get "NO".
                            if ((bool)selections[0])
                            {
                                controlTypeAttribute.ChangeFrom(this, "YES");
                                expansionIsStandardMode.ChangeFrom(this, "YES");
                            }
                            else
                            {
                                controlTypeAttribute.ChangeFrom(this, "NO");
                                expansionIsStandardMode.ChangeFrom(this, "NO");
                            }
                           
                            //Topology  Call
                            systemDevice.ModeChangingBetweenStandardAndExpert = true;
                        // The mode-changing flag is set before the topology is reapplied.
                        systemDevice.ApplyTopology(false);

                        // Polls with an empty loop until the device reports its topology
                        // initialized, so the method returns only after that point.
                        do
                        {
                        } while (!systemDevice.IsTopologyInitialized);
                    }
                    }
                }
            

            // Returns true in every path, including a closed or cancelled dialog and an unchanged
            // mode.
            return true;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Clears the reference that BeforeRun set, so each run looks up the function manager
            // again.
            this.functionManager = null;
            return base.AfterRun(interupted, arguments);
        }
        #endregion
        #endregion Public methods
    }
}
