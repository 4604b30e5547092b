/*
 * Mirrors one trace parameter from the parameters manager into local fields and a point dictionary
 * keyed by x. LoadModel, called only by the parameter constructor, caches the attributes, copies
 * their values, reads the initial points and subscribes to trace and settings-list changes; the
 * finalizer unsubscribes. Setters write changes back to the matching attribute, while attribute
 * events refresh the local copies. New points go through ReadTracePoints, which keeps only unseen
 * x values and raises TraceDataUpdated with just those. Data returns the raw, derivative or FFT
 * set according to TraceDisplayType, whose setter recomputes the derived set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Services;
using Tools;

namespace ScopeGUI.Architecture.ScopeModel {
		public class TraceData {
				private readonly string id;
				/// <summary>
				/// Used only to time ReadTracePoints for the debug output.
				/// </summary>
				private readonly Stopwatch readPointsWatch = new Stopwatch();
				private readonly List<string> parametersSettingsDeviceNamesList = new List<string>();
				private readonly List<string> parametersSettingsPathsList = new List<string>();
				private readonly List<string> parametersSettingsValuesList = new List<string>();
				private readonly IParameter parameter;
				private readonly ServiceManager servicesManager;
				private readonly object lockObject = new object();
				/// <summary>
				/// Raw points keyed by x value; a second point with an x already present is
				/// dropped, not overwritten.
				/// </summary>
				private Dictionary<double, double> data = new Dictionary<double,double>() ;
				private Dictionary<double, double> dyDtData = new Dictionary<double,double>() ;
				private string axisLabelX;
				private string axisLabelY;
				private string comments;
				private string configDescription;
				private Dictionary<double, double> fftData = new Dictionary<double,double>() ;
				private StringAttribute modelComment;
				private StringAttribute modelConfigDescription;
				private StringAttribute modelParameterDeviceName;
				private StringAttribute modelParameterPath;
				private ListOfStringsAttribute modelParametersSettingsDeviceNames;
				private ListOfStringsAttribute modelParametersSettingsPaths;
				private ListOfStringsAttribute modelParametersSettingsValues;
				private CircularQueueOfPairDoubleAttribute modeltrace;
				private UInt32EnumAttribute modelTraceType;
				private StringAttribute modelXAxisLabel;
				private StringAttribute modelYAxisLabel;
				private string name;
				private string parameterDeviceName;
				private string parameterPath;
				private string parametersSettingsDeviceNames;
				private string parametersSettingsPaths;
				private string parametersSettingsValues;
				private string traceId;
				private TraceDisplayType traceDisplayType;
				private TraceType type;
				private StringAttribute modelName;
				private DyDt dyDt;
				private IScopeConfiguration scopeConfiguration;
				private FFT fft;

				/// <summary>
				/// The trace data was updated event.
				/// </summary>
				public event EventHandler<TraceDataUpdateEventArgs> TraceDataUpdated = (sender, e) => { };
				/// <summary>
				/// The trace data cleared event.
				/// </summary>
				public event EventHandler TraceDataPointsCleared = (sender, e) => { };

				/// <summary>
				/// Skips LoadModel, so parameter and all model attributes stay null and only the
				/// id, comment and axis labels are initialised.
				/// </summary>
				public TraceData( ServiceManager servicesManager ) {
						id = System.Guid.NewGuid().ToString();
						comments = string.Empty;
						axisLabelX = string.Empty;
						axisLabelY = string.Empty;
						this.servicesManager = servicesManager;
				}

				/// <summary>
				/// Id is a fresh GUID for each instance, separate from TraceId, which LoadModel
				/// takes from the parameter.
				/// </summary>
				public TraceData( IParameter parameter, ServiceManager servicesManager ) {
						this.servicesManager = servicesManager;
						id = System.Guid.NewGuid().ToString();
						this.parameter = parameter;
						comments = string.Empty;
						axisLabelX = string.Empty;
						axisLabelY = string.Empty;

						LoadModel();
				}

				/// <summary>
				/// Detaches the handlers LoadModel attached; instances from the parameterless
				/// constructor have no Modeltrace and skip this.
				/// </summary>
				~TraceData() {
						if ( Modeltrace == null ) {
								return;
						}
						//Unregister to  handlers
						Modeltrace.ValueChanged -= modeltrace_ValueChanged;
						Modeltrace.ValueCleared -= modeltrace_ValueCleared;
						modelConfigDescription.ValueChanged -= modelConfigDescription_ValueChanged;
						modelParametersSettingsDeviceNames.ValueChanged -= modelParametersSettingsDeviceNames_ValueChanged;
						modelParametersSettingsPaths.ValueChanged -= modelParametersSettingsPaths_ValueChanged;
						modelParametersSettingsValues.ValueChanged -= modelParametersSettingsValues_ValueChanged;
				}

				public string Id {
						get { return id; }
				}

				/// <summary>
				/// Selects the dictionary by display type; any type other than dyDt or FFT returns
				/// the raw points.
				/// </summary>
				public Dictionary<double, double> Data {
						get {
								switch ( traceDisplayType ) {
										case TraceDisplayType.dyDt:
												return dyDtData;
										case TraceDisplayType.FFT:
												return fftData;
										default:
												return data;
								}
						}
				}

				public Dictionary<double, double> RealData {
						get { return data; }
						set {
								// Copies the caller's dictionary, so later changes to it do not
								// reach this trace; the derived sets are not recomputed here.
								data = new Dictionary<double, double>( value );
						}
				}

				public TraceType Type {
						get { return type; }
						set {
								if ( type != value ) {
										type = value;
										// The type is written to the attribute as the enum member
										// name. Changing to Free also wipes the points and all
										// descriptive fields through ClearData.
										modelTraceType.ChangeFromString( this, type.ToString() );
										if ( type == TraceType.Free ) {
												ClearData();
										}
								}
						}
				}

				public string Comments {
						get { return comments; }
						set {
								//Para que las comparaciones que vienen a continuación no peten 
								if ( string.IsNullOrEmpty( comments ) ) {
										comments = string.Empty;
								}
								if ( !comments.Equals( value ) ) {
										comments = value;
										modelComment.Value = comments;
								}
						}
				}

				public string AxisLabelX {
						get { return axisLabelX; }
						set {
								// Null is normalised to an empty string. The attribute is written
								// on every set, even when the value is unchanged.
								if ( string.IsNullOrEmpty( value ) ) {
										axisLabelX = string.Empty;
										modelXAxisLabel.Value = axisLabelX;
								} else {
										axisLabelX = value;
										modelXAxisLabel.Value = axisLabelX;
								}
						}
				}

				public string AxisLabelY {
						get { return axisLabelY; }
						set {
								if ( string.IsNullOrEmpty( value ) ) {
										axisLabelY = string.Empty;
										modelYAxisLabel.Value = axisLabelY;
								} else {
										axisLabelY = value;
										modelYAxisLabel.Value = axisLabelY;
								}
						}
				}

				public string TraceId {
						get { return traceId; }
						set { traceId = value; }
				}

				public string ParameterDeviceName {
						get { return parameterDeviceName; }
						set {
								if ( !parameterDeviceName.Equals( value ) ) {
										parameterDeviceName = value;
										modelParameterDeviceName.Value = parameterDeviceName;
								}
						}
				}

				public string ParameterPath {
						get { return parameterPath; }
						set {
								if ( !parameterPath.Equals( value ) ) {
										parameterPath = value;
										modelParameterPath.Value = parameterPath;
								}
						}
				}

				public string Name {
						get { return name; }
						set {
								// Name changes only when the parameter has a "Name" attribute,
								// which LoadModel treats as optional.
								if ( modelName != null && !name.Equals( value ) ) {
										name = value;
										modelName.Value = name;
								}
						}
				}

				public string ConfigDescription {
						get { return configDescription; }
						set {
								// Uses the string equality operator, so null on either side
								// compares without an exception.
								if ( configDescription != value ) {
										configDescription = value;
										modelConfigDescription.Value = configDescription;
								}
						}
				}

				public string ParametersSettingsValues {
						get { return parametersSettingsValues; }
						set {
								if ( !parametersSettingsValues.Equals( value ) ) {
										parametersSettingsValues = value;
										// Only the joined string is stored here;
										// ParametersSettingsValuesList is refreshed by the
										// attribute's ValueChanged handler, not by this setter.
										modelParametersSettingsValues.ChangeFromString( this, parametersSettingsValues );
								}
						}
				}

				public string ParametersSettingsDeviceNames {
						get { return parametersSettingsDeviceNames; }
						set {
								if ( !parametersSettingsDeviceNames.Equals( value ) ) {
										parametersSettingsDeviceNames = value;
										modelParametersSettingsDeviceNames.ChangeFromString( this, parametersSettingsDeviceNames );
								}
						}
				}

				public string ParametersSettingsPaths {
						get { return parametersSettingsPaths; }
						set {
								if ( !parametersSettingsPaths.Equals( value ) ) {
										parametersSettingsPaths = value;
										modelParametersSettingsPaths.ChangeFromString( this, parametersSettingsPaths );
								}
						}
				}

				/// <summary>
				/// Write-only input for the trace attribute; null or empty strings are ignored, and
				/// local points change only when the attribute's ValueChanged leads to
				/// ReadTracePoints.
				/// </summary>
				public string DataString {
						set {
								if ( !string.IsNullOrEmpty( value ) ) {
										modeltrace.ChangeFromString( this, value );
								}
						}
				}

				public List<string> ParametersSettingsDeviceNamesList {
						get { return parametersSettingsDeviceNamesList; }
				}

				public List<string> ParametersSettingsPathsList {
						get { return parametersSettingsPathsList; }
				}

				public List<string> ParametersSettingsValuesList {
						get { return parametersSettingsValuesList; }
				}

				/// <summary>
				/// The display type is stored even for Free traces, but derived data is recomputed
				/// only for other types. Switching back to the raw display recomputes nothing.
				/// </summary>
				public TraceDisplayType TraceDisplayType {
						get { return traceDisplayType; }
						set {
								traceDisplayType = value;
								if ( type == TraceType.Free ) {
										return;
								}

								switch ( traceDisplayType ) {
										case TraceDisplayType.FFT:
												ApplyFFT();
												break;
										case TraceDisplayType.dyDt:
												ApplyDyDt();
												break;
								}
						}
				}

				/// <summary>
				/// The DyDt calculator is created once and reused, and each call recomputes from
				/// the full raw set.
				/// </summary>
				private void ApplyDyDt() {
						if ( dyDt == null ) {
								dyDt = new DyDt();
						}
						dyDtData = dyDt.CalcDyDt( data );
				}

				/// <summary>
				/// The service and the FFT object are fetched or created once. The FFT setting is
				/// copied on every call so configuration changes apply, and the result replaces
				/// fftData.
				/// </summary>
				internal void ApplyFFT() {
						if ( scopeConfiguration == null ) {
								scopeConfiguration = servicesManager.GetService<IScopeConfiguration>();
						}
						if ( fft == null ) {
								fft = new FFT( scopeConfiguration.FftSetting );
						} else {
								fft.FftSetting = scopeConfiguration.FftSetting;
						}
						fft.CalcFFT( 0, 0, 0, SamplingRate, data, out fftData );
				}

				/// <summary>
				/// Returns MHz. The default of 100000 Hz gives 0.1 MHz. A description
				/// "name$2000000" splits into two parts and gives 2.0 MHz. An unparsable second
				/// part leaves 0 from TryParse, and any other number of parts keeps 0.1.
				/// </summary>
				private double SamplingRate {
						get {
								double samplingRate = 100000 / 1000000.0;//Converse from Hz to MHz
								//Samplig is in the form || Description || Frequency
								string[] descriptionCompose = ConfigDescription.Split( '$' );
								if ( descriptionCompose.Length == 2 ) {
										double.TryParse( descriptionCompose[ 1 ], out samplingRate );
										samplingRate = samplingRate / 1000000.0;//Converse from Hz to MHz
								}

								return samplingRate;
						}
				}

				/// <summary>
				/// Derived from parameterPath on every read; nothing is cached.
				/// </summary>
				public string ParameterId {
						get {
								return Utility._GetIdFromModelParameterPath( parameterPath );
						}
				}

				public CircularQueueOfPairDoubleAttribute Modeltrace {
						get { return modeltrace; }
						set { modeltrace = value; }
				}

				/// <summary>
				/// Limpio los datos de la traza.
				/// </summary>
				private void ClearData() {
						// Clears the local points and the trace attribute, then resets each
						// descriptive field through its setter so the empty value also reaches the
						// model; new string('\0', 0) is just an empty string.
						Debug.WriteLine( "Scope::TraceData::ClearData() modeltrace.Parent.Id=" + Modeltrace.Parent.Id );
						data.Clear();
						modeltrace.Clear( this );
						ParameterDeviceName = new string( '\0', 0 );
						ParameterPath = new string( '\0', 0 );
						AxisLabelX = new string( '\0', 0 );
						AxisLabelY = new string( '\0', 0 );
						IList<string> list = new List<string>();
						// One empty list instance is passed to all three list attributes.
						modelParametersSettingsValues.ChangeFrom( this, list );
						modelParametersSettingsDeviceNames.ChangeFrom( this, list );
						modelParametersSettingsPaths.ChangeFrom( this, list );
						Comments = new string( '\0', 0 );
						ConfigDescription = new string( '\0', 0 );
						Name = new string( '\0', 0 );
				}

				/// <summary>
				/// Each cast fails if the parameter holds an attribute of another type. Only "Name"
				/// may be absent, because every other attribute is dereferenced below without a
				/// check.
				/// </summary>
				private void LoadModel() {
						traceId = parameter.Id;
						modelParameterDeviceName = (StringAttribute)parameter.GetAttribute( "ParameterDeviceName" );
						modelParameterPath = (StringAttribute)parameter.GetAttribute( "ParameterPath" );
						modelName = (StringAttribute)parameter.GetAttribute( "Name" );
						Modeltrace = (CircularQueueOfPairDoubleAttribute)parameter.GetAttribute( "Trace" );
						modelTraceType = (UInt32EnumAttribute)parameter.GetAttribute( "TraceType" );
						modelComment = (StringAttribute)parameter.GetAttribute( "Comment" );
						modelConfigDescription = (StringAttribute)parameter.GetAttribute( "ConfigDescription" );
						modelParametersSettingsValues = (ListOfStringsAttribute)parameter.GetAttribute( "ParametersSettingsValues" );
						modelParametersSettingsDeviceNames = (ListOfStringsAttribute)parameter.GetAttribute( "ParametersSettingsDeviceNames" );
						modelParametersSettingsPaths = (ListOfStringsAttribute)parameter.GetAttribute( "ParametersSettingsPath" );
						modelXAxisLabel = (StringAttribute)parameter.GetAttribute( "UnitXLabel" );
						modelYAxisLabel = (StringAttribute)parameter.GetAttribute( "UnitYLabel" );

						parameterDeviceName = modelParameterDeviceName.Value;
						parameterPath = modelParameterPath.Value;
						if ( modelName != null ) {
								name = modelName.Value;
						}
						// Initial points are read before subscribing to ValueChanged. The event
						// has a default empty handler, so raising it here needs no null check even
						// though no outside listener exists yet.
						ReadTracePoints();
						Modeltrace.ValueChanged += modeltrace_ValueChanged;
						Modeltrace.ValueCleared += modeltrace_ValueCleared;
						// AsObject returns a boxed uint, which must be unboxed as uint before the
						// enum cast.
						type = (TraceType)(uint)modelTraceType.AsObject();
						comments = modelComment.Value;
						configDescription = modelConfigDescription.Value;
						modelConfigDescription.ValueChanged += modelConfigDescription_ValueChanged;
						parametersSettingsDeviceNames = modelParametersSettingsDeviceNames.AsString();
						modelParametersSettingsDeviceNames.ValueChanged += modelParametersSettingsDeviceNames_ValueChanged;
						parametersSettingsPaths = modelParametersSettingsPaths.AsString();
						modelParametersSettingsPaths.ValueChanged += modelParametersSettingsPaths_ValueChanged;
						parametersSettingsValues = modelParametersSettingsValues.AsString();
						modelParametersSettingsValues.ValueChanged += modelParametersSettingsValues_ValueChanged;
						axisLabelX = modelXAxisLabel.Value;
						axisLabelY = modelYAxisLabel.Value;
						// The lists are rebuilt from the attribute values so that they match the
						// joined strings read just above.
						parametersSettingsDeviceNamesList.Clear();

						foreach ( string deviceName in modelParametersSettingsDeviceNames.Value ) {
								parametersSettingsDeviceNamesList.Add( deviceName );
						}
						parametersSettingsPathsList.Clear();
						foreach ( string path in modelParametersSettingsPaths.Value ) {
								parametersSettingsPathsList.Add( path );
						}
						parametersSettingsValuesList.Clear();
						foreach ( string value in modelParametersSettingsValues.Value ) {
								parametersSettingsValuesList.Add( value );
						}
				}

				/// <summary>
				/// Each settings handler refreshes both the joined string and its list, keeping the
				/// two consistent with the attribute.
				/// </summary>
				private void modelParametersSettingsValues_ValueChanged( object sender, IAttribute attribute ) {
						parametersSettingsValues = modelParametersSettingsValues.AsString();
						parametersSettingsValuesList.Clear();
						foreach ( string value in modelParametersSettingsValues.Value ) {
								parametersSettingsValuesList.Add( value );
						}
				}

				private void modelParametersSettingsDeviceNames_ValueChanged( object sender, IAttribute attribute ) {
						parametersSettingsDeviceNames = modelParametersSettingsDeviceNames.AsString();
						parametersSettingsDeviceNamesList.Clear();
						foreach ( string value in modelParametersSettingsDeviceNames.Value ) {
								parametersSettingsDeviceNamesList.Add( value );
						}
				}

				private void modelParametersSettingsPaths_ValueChanged( object sender, IAttribute attribute ) {
						parametersSettingsPaths = modelParametersSettingsPaths.AsString();
						parametersSettingsPathsList.Clear();
						foreach ( string value in modelParametersSettingsPaths.Value ) {
								parametersSettingsPathsList.Add( value );
						}
				}

				private void modelConfigDescription_ValueChanged( object sender, IAttribute attribute ) {
						configDescription = modelConfigDescription.Value;
				}

				private void modeltrace_ValueChanged( object sender, IAttribute attribute ) {
						ReadTracePoints();
				}

				/// <summary>
				/// Read the trace points
				/// </summary>
				private void ReadTracePoints() {
						// Timing starts before the lock, so the logged time includes any wait for
						// it.
						readPointsWatch.Start();
						lock ( lockObject ) {
								// Works through the points reported by NewPoints and collects the
								// ones actually added, so listeners receive only those.
								IList<PairDoubleAttribute> pairList = Modeltrace.NewPoints;
								var addedValues = new Dictionary<double,double>( pairList.Count );

								foreach ( PairDoubleAttribute item in pairList ) {
										double xValue = item.XValue;
										double yValue = item.YValue;
										// If data holds 1.0→5 and the incoming points are (1.0,7)
										// and (2.0,3), only 2.0→3 is added and the event carries
										// {2.0:3}.
										if ( !data.ContainsKey( xValue ) ) {
												data.Add( xValue, yValue );
												addedValues.Add(xValue, yValue);
										}
								}
								// Raised inside the lock, even when nothing was added, so handlers
								// run while lockObject is held.
								TraceDataUpdated( this, new TraceDataUpdateEventArgs( id, addedValues ) );
								Debug.WriteLine( @"ScopeTraceData::Called TraceDataUpdated() Elapsed Time=" + readPointsWatch.ElapsedMilliseconds );
						}
						readPointsWatch.Reset();
				}

				/// <summary>
				/// Clear the data points
				/// </summary>
				public void ClearDataPoints() {
						// Clears only the attribute; the local dictionaries are emptied when its
						// ValueCleared event reaches modeltrace_ValueCleared.
						Modeltrace.Clear( this );
				}

				/// <summary>
				/// Local data is cleared before listeners are told, so handlers see empty
				/// dictionaries.
				/// </summary>
				private void modeltrace_ValueCleared( object sender, IAttribute attribute ) {
						ClearInternalDataPoints();
						TraceDataPointsCleared( this, System.EventArgs.Empty );
				}

				/// <summary>
				/// Clears the raw and both derived sets but leaves names, labels and settings
				/// untouched, unlike ClearData.
				/// </summary>
				private void ClearInternalDataPoints() {
						Debug.WriteLine( "Scope::TraceData::ClearInternalDataPoints() modeltrace.Parent.Id=" + Modeltrace.Parent.Id );
						data.Clear();
						fftData.Clear();
						dyDtData.Clear();
				}
		}
}
