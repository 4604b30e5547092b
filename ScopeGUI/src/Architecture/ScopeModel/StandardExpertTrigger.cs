/*
 * Holds the selected mode and two trigger definitions for one trigger kind of a scope, loaded once
 * in the constructor from a configuration tree. LoadModel builds sub-configuration names from
 * "Slow" or "Fast", the type string and a suffix, reads the "SelectedMode" attribute, and matches
 * it against the mode list from the IScopeConfiguration service. The load and every property
 * accessor run under one lock object. Setting Mode writes the new mode's Id back to the model
 * attribute, so the configuration follows the selection.
 */
using System.Collections.Generic;
using System.Diagnostics;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel {
		public class StandardExpertTrigger {
				private readonly object loadingLocker = new object();
				private readonly ScopeType scopeType;
				private readonly IConfiguration triggerConfiguration;
				private readonly ServiceManager serviceManager;
				/// <summary>
				/// The selected entry from the service's mode list; it stays null if nothing in the
				/// list matches the stored id.
				/// </summary>
				private EnumDataObject mode;
				private StringAttribute modelMode;
				private string type;
				private List<TriggerData> triggerList = new List<TriggerData>( 2 );

				public StandardExpertTrigger( ScopeType scopeType, string type, IConfiguration triggerConfiguration, ServiceManager serviceManager ) {
						this.scopeType = scopeType;
						this.triggerConfiguration = triggerConfiguration;
						this.type = type;
						this.serviceManager = serviceManager;

						LoadModel();
				}

				public EnumDataObject Mode {
						get {
								lock ( loadingLocker ) {
										return mode;
								}
						}
						set {
								lock ( loadingLocker ) {
										// A null value or the same reference is ignored, so the
										// attribute is written only on a real change.
										if ( value != null && mode != value ) {
												mode = value;
												modelMode.Value = mode.Id;
										}
								}
						}
				}

				public string Type {
						get {
								lock ( loadingLocker ) {
										return type;
								}
						}
						set {
								lock ( loadingLocker ) {
										type = value;
								}
						}
				}

				/// <summary>
				/// Replacing the list only swaps the reference; it does not reload anything from
				/// the configuration.
				/// </summary>
				public List<TriggerData> TriggerList {
						get {
								lock ( loadingLocker ) {
										return triggerList;
								}
						}
						set {
								lock ( loadingLocker ) {
										triggerList = value;
								}
						}
				}

				/// <summary>
				/// Type is read through its property, which takes loadingLocker again; this works
				/// because C# locks are reentrant on the same thread.
				/// </summary>
				private void LoadModel() {
						lock ( loadingLocker ) {
								Debug.Assert( serviceManager != null );
								var config = serviceManager.GetService<IScopeConfiguration>();

								IConfiguration confTrigger1;
								IConfiguration confTrigger2;
								IConfiguration triggers;

								if ( scopeType == ScopeType.SlowScope ) {
										// With a Type string T, a slow scope reads "SlowTTriggers"
										// and, inside it, "SlowTTrigger1" and "SlowTTrigger2"; a
										// fast scope uses the same names with a "Fast" prefix.
										triggers = triggerConfiguration.GetSubConfiguration( "Slow" + Type + "Triggers" );
										confTrigger1 = triggers.GetSubConfiguration( "Slow" + Type + "Trigger1" );
										confTrigger2 = triggers.GetSubConfiguration( "Slow" + Type + "Trigger2" );
								} else {
										triggers = triggerConfiguration.GetSubConfiguration( "Fast" + Type + "Triggers" );
										confTrigger1 = triggers.GetSubConfiguration( "Fast" + Type + "Trigger1" );
										confTrigger2 = triggers.GetSubConfiguration( "Fast" + Type + "Trigger2" );
								}

								modelMode = (StringAttribute)triggers.GetAttribute( "SelectedMode" );

								// An empty stored mode selects the first list entry. Otherwise the
								// loop takes the first entry whose Id equals the stored value.
								foreach ( EnumDataObject item in config.FmkTriggerModeList ) {
										if ( string.IsNullOrEmpty( modelMode.Value ) ) {
												mode = item;
												break;
										}
										if ( item.Id.Equals( modelMode.Value ) ) {
												mode = item;
												break;
										}
								}
								// Trigger1 is always added before Trigger2, so index 0 and index 1
								// of TriggerList map to those two configurations.
								var triggerData = new TriggerData( confTrigger1, serviceManager, scopeType );
								var secondTriggerData = new TriggerData( confTrigger2, serviceManager, scopeType );
								TriggerList.Add( triggerData );
								TriggerList.Add( secondTriggerData );
						}
				}
		}
}
