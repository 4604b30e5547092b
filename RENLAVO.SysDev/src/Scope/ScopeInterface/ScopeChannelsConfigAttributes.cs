/*
 * Loads up to ten scope channel definitions for one scope type given at construction; each channel
 * is a device name and a parameter path. GetAttributes walks from ScopeConfig to the
 * sub-configuration named after the type plus Scope, and then to the one named after the type plus
 * Channels. It reads parameters Channel1 to Channel10 into the fixed ten-slot array exposed by
 * ChannelsArray. It returns true only when all ten channels exist and carry both attributes;
 * otherwise it fires Debug.Fail and returns false. ChannelAttributes, declared below, is the plain
 * holder for one channel's pair.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using System.Diagnostics;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    //******************************************************************************
    /// <summary>
    /// The Scope Channels Config Attributes class.
    /// </summary>
    //******************************************************************************
    public class ScopeChannelsConfigAttributes : ScopeAttributes
    {
        /// <summary>
        /// Prefix for every sub-configuration name searched; a null type name makes GetAttributes
        /// skip the lookup and fail.
        /// </summary>
        private readonly string scopeTypeName = null;

        /// <summary>
        /// Fixed at ten slots to match the Channel1 to Channel10 loop. The array reference is
        /// readonly but its slots are filled in place, so a caller holding ChannelsArray sees the
        /// entries appear after GetAttributes.
        /// </summary>
        private readonly ChannelAttributes[] channelsArray = new ChannelAttributes[10];
        public ChannelAttributes[] ChannelsArray
        {
            get { return channelsArray; }
        }

        //******************************************************************************
        /// <summary>
        /// The constructor of a scope channels config attributes.
        /// </summary>
        /// <param name="scopeIntPM">the parameters manager used.</param>
        /// <param name="scTypeName">the scope type name.</param>
        //******************************************************************************
        public ScopeChannelsConfigAttributes(IParametersManagerPort scopeIntPM, string scTypeName)
            : base(scopeIntPM)
        {
            scopeTypeName = scTypeName;
        }

        //******************************************************************************
        /// <summary>
        /// Gets the Scope Channels Config attributes from the SI.
        /// </summary>
        /// <returns>the flag that indicates if all the attributes have been got from the scope interface.</returns>
        //******************************************************************************
        public override bool GetAttributes()
        {
            // Starts false, so a missing model, configuration or type name ends in the failure
            // report.
            bool result = false;

            //////////////////////////////////////////////////////////
            // We get the attributes from the Scope Model

            if (ScopeModel != null)
            {
                // ************//////////////////////////////////////////////////////////////////////////////////////
                //             ***You can get your attribute information here***
                // ************//////////////////////////////////////////////////////////////////////////////////////

                //Scope Configuration
                IConfiguration scopeConfig = ScopeModel.GetConfiguration("ScopeConfig");
                if ((scopeConfig != null) && (scopeTypeName != null))
                {
                    // For a type name Main this looks for MainScope, and below it MainChannels.
                    IConfiguration scopeTypeConfig = scopeConfig.GetSubConfiguration(scopeTypeName + "Scope");
                    if (scopeTypeConfig != null)
                    {
                        //Scope Channels Config
                        
                        IConfiguration scopeChannelsConfig = scopeTypeConfig.GetSubConfiguration(scopeTypeName + "Channels");

                        if (scopeChannelsConfig != null)
                        {
                            // ************//////////////////////////////////////////////////////////////////////////////////////
                            //             ***You may valorize your attribute here***
                            // ************//////////////////////////////////////////////////////////////////////////////////////
                            for (int i = 0; i < 10; i++)
                            {
                                // Slot i holds the parameter named Channel(i+1), so slot 0 is
                                // Channel1 and slot 9 is Channel10.
                                IParameter param = scopeChannelsConfig.GetParameter("Channel" + (i+1).ToString()); //+1 because the config begin with 1
                                // A missing channel leaves its slot untouched, null on a first
                                // call, and sets the result to false.
                                if (param != null)
                                {
                                    channelsArray[i] = new ChannelAttributes(); //Array Size Max is 10

                                    channelsArray[i].ParameterDeviceName = param.GetAttribute("ParameterDeviceName") as StringAttribute;
                                    channelsArray[i].ParameterPath = param.GetAttribute("ParameterPath") as StringAttribute;
                                    

                                    if ((channelsArray[i].ParameterDeviceName != null)
                                        && (channelsArray[i].ParameterPath != null))
                                    {
                                        // Only slot 0 can set the result to true. Later slots use
                                        // &= true, which keeps any earlier false, so the result is
                                        // true only if every one of the ten channels is complete.
                                        if (i == 0)
                                            result = true;
                                        else
                                            result &= true;
                                    }

                                    else
                                    {
                                        // An incomplete channel keeps its new holder in the array,
                                        // with whichever of its two attributes was found.
                                        result = false;
                                    }
                                }
                                else
                                { result = false; }
                            }
                        }
                    }
                }
            }
            if (result == false)
            {
                Debug.Fail("ScopeChannelsConfigAttributes: Scope Interface incorrect");
            }

            // Example: if Channel1 to Channel9 are complete and Channel10 is missing, slots 0 to 8
            // hold their attributes, slot 9 is untouched and false is returned.
            return result;
        }

    }
    /// <summary>
    /// Holds one channel's device name and parameter path; either property is null when no
    /// StringAttribute was found under that name.
    /// </summary>
    public class ChannelAttributes
    {
        public StringAttribute ParameterDeviceName { get; set; }

        public StringAttribute ParameterPath { get; set; }
    }
}
