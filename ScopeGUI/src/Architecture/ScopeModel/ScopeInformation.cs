/*
 * Builds one scope's model from the parameters manager. The constructor stores the scope type and
 * service manager, then LoadModel reads the "ExtraDataPM" model and its "ScopeConfig"
 * configuration. If either is missing, loading stops early: sampling, capture, settings and
 * triggers stay null and the channel list stays empty. Otherwise it builds those four objects and
 * then one ChannelInfo for each parameter in the slow or fast channel sub-configuration. The
 * properties expose these objects, and most setters replace them outright.
 */
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel {
		public class ScopeInformation {
				private CaptureData captureData;
				/// <summary>
				/// Ten is only the starting capacity; LoadModel appends as many channels as the
				/// configuration lists.
				/// </summary>
				private List<ChannelInfo> channels = new List<ChannelInfo>( 10 );
				private SamplingData samplingData;
				private ScopeType scopeType;
				private ScopeParameterSettingsData settingsData;
				private Triggers triggers;
				private readonly ServiceManager servicesManager;


				/// <summary>
				/// servicesManager is assigned before LoadModel because every child object built
				/// there receives it.
				/// </summary>
				public ScopeInformation( ScopeType scopeType, IParametersManagerPort scopeParameter, ServiceManager servicesManager ) {
						this.scopeType = scopeType;
						this.servicesManager = servicesManager;
						LoadModel( scopeParameter );
				}

				public ScopeParameterSettingsData SettingsData {
						get { return settingsData; }
				}

				public CaptureData Capture {
						get { return captureData; }
						set { captureData = value; }
				}

				public ScopeType ScopeType {
						get { return scopeType; }
						set { scopeType = value; }
				}

				public SamplingData Sampling {
						get { return samplingData; }
						set { samplingData = value; }
				}

				public List<ChannelInfo> Channels {
						get { return channels; }
						set { channels = value; }
				}

				public Triggers Triggers {
						get { return triggers; }
						set { triggers = value; }
				}

				/// <summary>
				/// Both null checks are guards only: "ScopeConfig" must exist, but its contents are
				/// not read here.
				/// </summary>
				private void LoadModel( IParametersManagerPort scopeParameter ) {
						IModel modelExtraData = scopeParameter.GetModel( "ExtraDataPM" );
						if ( modelExtraData == null ) {
								return;
						}

						IConfiguration modelConfiguration = modelExtraData.GetConfiguration( "ScopeConfig" );
						if ( modelConfiguration == null ) {
								return;
						}

						samplingData = new SamplingData( scopeType, scopeParameter );
						captureData = new CaptureData( scopeType, scopeParameter, servicesManager );
						settingsData = new ScopeParameterSettingsData( scopeType, scopeParameter, servicesManager );
						triggers = new Triggers( scopeType, scopeParameter, servicesManager );

						// The per-scope configuration is looked up by the enum member's name, so
						// ScopeType.SlowScope reads the configuration named "SlowScope".
						IConfiguration scopeConfiguration = modelExtraData.GetConfiguration( scopeType.ToString() );
						// Only SlowScope takes "SlowChannels"; every other scope type falls
						// through to "FastChannels".
						IConfiguration channelsConfiguration = scopeType == ScopeType.SlowScope ? scopeConfiguration.GetSubConfiguration( "SlowChannels" ) : scopeConfiguration.GetSubConfiguration( "FastChannels" );

						IList<IParameter> channelList = channelsConfiguration.GetParameters();
						// Channels are added in the order the configuration returns its
						// parameters.
						for ( int i = 0; i < channelList.Count; i++ ) {
								var channelInfo = new ChannelInfo( scopeType, channelList[ i ], servicesManager );
								channels.Add( channelInfo );
						}
				}
		}
}
