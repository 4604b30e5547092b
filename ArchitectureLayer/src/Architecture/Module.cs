/*
 * Builds a module out of bricks that are loaded by reflection from configuration, wires their
 * ports together, and forwards every lifecycle call to those bricks. In OnLoad each brick is
 * loaded with this module as its owner, so bricks fill brickProvidedPorts and brickConsumedPorts
 * through RegisterProvidedPort and RegisterConsumedPort. BuildInternalLinks then reads those maps
 * to join brick ports, to expose brick ports as module ports, or to record which bricks wait for a
 * port the module itself consumes. Those recorded bricks receive the port later, when the owner
 * calls SetConsumedPort. The static totalDuration is shared by all Module instances and is used
 * only for debug timing output.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Collections;
using System.Collections.Generic;


using KernelInterfaces;

using ArchitectureLayer.Architecture.Serialization;
using ArchitectureLayer.Architecture.Shared;

using ArchitectureLayer.Languages;

namespace ArchitectureLayer.Architecture
{


	/// <summary>
	/// Class that represents the module.
	/// </summary>
	internal class Module : ArchitectureElement, IArchitectureElementOwner, IModule
	{
		#region Static XML definition

		/// <summary>
		/// Message templates use %N placeholders that each throw site fills with chained
		/// string.Replace calls, so the numbering here must match the Replace calls at the call
		/// sites.
		/// </summary>
		private const string _EXCEPTION_NO_MODULEDEFINITION = "Module.config does not contain " + _MODULEDEFINITION_ELEMENT_NAME;
		private const string _EXCEPTION_NO_LOADEDFROM = "Brick.config does not contain LoadedFrom node";

		/// <summary>
		/// In these two templates %1 and %2 are the brick owner id and port id, %3 is the link's
		/// outer XML and %4 is the module id.
		/// </summary>
		private const string _EXCEPTION_UNEXISTING_BRICK_PROVIDED_PORT = "Module %4 : brick provided port %1/%2 does not exist (link content : %3)";
		private const string _EXCEPTION_UNEXISTING_BRICK_CONSUMED_PORT = "Module %4 : brick consumed port %1/%2 does not exist (link content : %3)";

		private const string _EXCEPTION_MODULECONFIG_INVALID_LINK_DEFINITION = "Module %2 : module.config does not contain valid link definition (%1)";
		private const string _EXCEPTION_MODULECONFIG_LINK_BAD_TYPES = "Module %1 invalid link : %2/%3 ==> %4/%5";
		private const string _EXCEPTION_MODULECONFIG_LINK_DUPLICATED_SOURCE = "Module %1 external port %2 : duplicated source ==> %3/%4 # %5/%6";

		private const string _EXCEPTION_UNKNOWN_CONSUMED_PORT = "Module %1 does not require port %2";
		private const string _EXCEPTION_UNKNOWN_BRICK = "Module.context (%1): unknown brickId (%2)";

		private const string _EXCEPTION_MODULEDATA_CORRUPTED = "ModuleData corrupted (%1)";
		private const string _EXCEPTION_WRONG_MODULEDATA = "Wrong ModuleData name (%1 instead of %2)";
		private const string _EXCEPTION_MODULEDATA_VERSION_TOO_BIG = "ModuleData version (%1) is greater than the  supported version(%2)";
		private const string _EXCEPTION_CONVERSION_CANCELED = "ModuleData : canceled conversion from version %1 to version %2 (%3)";
		private const string _EXCEPTION_MODULEDATA_UNKNOWN_BRICKID = "ModuleData : unknown brickId (%1)";

		/// <summary>
		/// OnLoad rejects a configuration whose root element has any other name.
		/// </summary>
		private const string _MODULEDEFINITION_ELEMENT_NAME = "ModuleDefinition";

		/// <summary>
		/// The leading // matches Brick elements under any Bricks element anywhere in the module
		/// document, not only those directly under the root.
		/// </summary>
		private const string _BRICK_ELEMENTS_XPATH = "//Bricks/Brick";
		private const string _BRICK_ID_ATTRIBUTE_NAME = "id";
		private const string _BRICK_CONFIGPATH_ATTRIBUTE_NAME = "brick.config";

		/// <summary>
		/// This is evaluated against each brick's own configuration document, not against the
		/// module document.
		/// </summary>
		private const string _LOADEDFROM_ELEMENTS_XPATH = "//BrickDefinition/LoadedFrom";

		private const string _INT_PROVIDEDPORT_ELEMENT_NAME = "InternalProvidedPort";
		private const string _EXT_PROVIDEDPORT_ELEMENT_NAME = "ExternalProvidedPort";
		private const string _INT_CONSUMEDPORT_ELEMENT_NAME = "InternalConsumedPort";
		private const string _EXT_CONSUMEDPORT_ELEMENT_NAME = "ExternalConsumedPort";

		private const string _INT_PORT_OWNERID_ATTRIBUTE_NAME = "ownerId";
		private const string _INT_PORT_PORTID_ATTRIBUTE_NAME = "functionalPortId";

		private const string _EXT_PORT_PORTID_ATTRIBUTE_NAME = "externalPortId";

		private const string _LINK_ELEMENTS_XPATH = "//Links/Link";
		private const string _BRICKCONTEXT_ELEMENTS_XPATH = "BrickContext";
		private const string _BRICKCONTEXT_BRICKID_ATTRIBUTE_NAME = "brickId";

		private const string _MODULEDATA_ELEMENT_NAME = "ModuleData";
		/// <summary>
		/// This is public, unlike the other names, so code outside this class can read the
		/// attribute name.
		/// </summary>
		public const string _MODULEDATA_MODULEID_ATTRIBUTE_NAME = "moduleId";
		private const string _MODULEDATA_VERSION_ATTRIBUTE_NAME = "version";
		private const string _BRICKDATA_ELEMENTS_XPATH = "BrickData";

		#endregion

		#region Dynamic XML definition

		/// <summary>
		/// NotifyErrorMessage sets this and OnLoadData clears it at the start; a non-null value
		/// makes OnLoadData stop feeding data to the remaining bricks.
		/// </summary>
		private ErrorMessage errorMessageReceived;

		/// <summary>
		/// This is assigned on the first Start, and only when exactly one languages manager is
		/// registered.
		/// </summary>
		private ILanguagesManager languagesgManager;

		/// <summary>
		/// Maps brick id to brick instance. OnLoad fills it, and every lifecycle forwarding method
		/// iterates it.
		/// </summary>
		private readonly Dictionary<string, IArchitectureElement> loadedBricks = new Dictionary<string, IArchitectureElement>();
		/// <summary>
		/// Maps owner id to port id to port. RegisterProvidedPort fills it, and BuildInternalLinks
		/// reads it, so the ports must be registered before the links are built.
		/// </summary>
		private readonly Dictionary<string, Dictionary<string, IFunctionalPort>> brickProvidedPorts = new Dictionary<string, Dictionary<string, IFunctionalPort>>();
		/// <summary>
		/// Maps owner id to port id to the consumer's id, port id and expected type.
		/// RegisterConsumedPort fills it.
		/// </summary>
		private readonly Dictionary<string, Dictionary<string, TargetPortInformation>> brickConsumedPorts = new Dictionary<string, Dictionary<string, TargetPortInformation>>();
		/// <summary>
		/// Maps each external provided port id to the single brick port behind it, which is how
		/// duplicate publications are detected.
		/// </summary>
		private readonly Dictionary<string, IFunctionalPort> moduleProvidedPorts = new Dictionary<string, IFunctionalPort>();
		/// <summary>
		/// Maps each external consumed port id to every brick consumed port linked to it. One
		/// external port can fan out to several bricks.
		/// </summary>
		private readonly Dictionary<string, List<TargetPortInformation>> moduleConsumedPortInformations = new Dictionary<string, List<TargetPortInformation>>();
		private readonly Dictionary<int, Dictionary<string, string>> translationsFiles = new Dictionary<int, Dictionary<string, string>>();

		/// <summary>
		/// This makes translations load only on the first Start. OnPrepareToRelease sets it back to
		/// true.
		/// </summary>
		private bool isFirstStart = true;
		private bool isModuleStarted = false;
		private bool translationsAdded = false;

		/// <summary>
		/// Static, so the durations of OnLoad, OnLoadData, PrepareToInitialize, Start and
		/// OnLoadContext add up across all modules.
		/// </summary>
		protected static TimeSpan totalDuration = TimeSpan.Zero;

		#endregion


		/// <summary>
		/// Called when the element is loaded from configuration.
		/// </summary>
		/// <param name="architectureElementConfiguration"></param>
		protected override void OnLoad(XmlDocument architectureElementConfiguration)
		{
			// This start time feeds only the debug timing lines at the end of the method.
			DateTime mdebut = DateTime.Now;

			// root node : ModuleDefinition
			XmlElement moduleDefinitionElement = architectureElementConfiguration.DocumentElement;
			// An empty document, whose DocumentElement is null, is rejected the same way as a
			// wrongly named root.
			if (moduleDefinitionElement == null || !architectureElementConfiguration.DocumentElement.Name.Equals(_MODULEDEFINITION_ELEMENT_NAME))
			{
				throw new XmlSchemaValidationException(_EXCEPTION_NO_MODULEDEFINITION);
			}

			// get everything that is defined in the configuration : bricks, links, ports ...
			XmlNodeList brickDefinitionList = moduleDefinitionElement.SelectNodes(_BRICK_ELEMENTS_XPATH);
			// Each Brick element names an id and a config path. The config's LoadedFrom element
			// gives the type and assembly to instantiate, and the new brick is loaded with this
			// module as owner and then recorded under its id.
			foreach (XmlElement brickDefinition in brickDefinitionList)
			{
				// attributes of brick
				string brickId = XmlUtils.GetSafeAttribute(brickDefinition, _BRICK_ID_ATTRIBUTE_NAME);
				string brickConfigPath = XmlUtils.GetSafeAttribute(brickDefinition, _BRICK_CONFIGPATH_ATTRIBUTE_NAME);

				// The absolute path is used for reading the brick config. The relative path,
				// reduced by GetFolderPathOfFile, is what the brick receives as its location.
				string brickConfigAbsPath = kernel.GetFullAbsoluteDataPath(this, brickConfigPath);
				string brickRelativePath = Path.Combine(this.DataFolderRelativePath, brickConfigPath);
				brickRelativePath = CommonTools.IO.FilesManager.GetFolderPathOfFile(brickRelativePath);

				XmlDocument brickConfig = new XmlDocument();
				// The document returned by BuildXmlDocument replaces the empty one, and the
				// LoadedFrom lookup below needs it to be populated.
				if (kernel != null) brickConfig = kernel.FilesManager.BuildXmlDocument(brickConfigAbsPath, brickConfig);

				// attributes of LoadedFrom
				XmlNodeList loadedFromList = brickConfig.SelectNodes(_LOADEDFROM_ELEMENTS_XPATH);
				// At least one LoadedFrom element is required, and only the first one is used.
				if (loadedFromList.Count < 1)
				{
					throw new XmlSchemaValidationException(_EXCEPTION_NO_LOADEDFROM);
				}

				XmlElement brickLoadedFrom = loadedFromList[0] as XmlElement;
				IArchitectureElement arch;

				// The assembly path is resolved against the binary folder, and the type name
				// selects the class to create by reflection.
				string brickType = XmlUtils.GetSafeAttribute(brickLoadedFrom, "type");
				string brickAssemblyPath = XmlUtils.GetSafeAttribute(brickLoadedFrom, "assemblyPath");
				brickAssemblyPath = kernel.GetFullAbsoluteBinPath(brickAssemblyPath);
				arch = CsUtils.InstanciateByReflection(brickAssemblyPath, brickType) as IArchitectureElement;

				// brick instances loading
				arch.Load(this, kernel, brickId, brickConfig, brickRelativePath);

				// register brick
				loadedBricks.Add(brickId, arch);
			}

			// we load links between bricks
			this.BuildInternalLinks(moduleDefinitionElement);

			// The elapsed time is logged for this module and also added to the static total shared
			// by every module.
			DateTime mfin = DateTime.Now;

			TimeSpan tsp = mfin - mdebut;
			totalDuration += tsp;
			// Debug.WriteLine writes nothing in builds without DEBUG defined. The semicolons split
			// the fields for easy parsing.
			System.Diagnostics.Debug.WriteLine("Module:OnLoad ;" + this.Id + "; Duration :;" + tsp.TotalSeconds.ToString());
			System.Diagnostics.Debug.WriteLine("Module:OnLoad ;" + this.Id + "; TotalDuration :;" + totalDuration.TotalSeconds.ToString());
		}



		/// <summary>
		/// Creates all links inside the module
		/// </summary>
		private void BuildInternalLinks(XmlElement moduleDefinitionElement)
		{
			// get the link configuration
			XmlNodeList linkDefinitionList = moduleDefinitionElement.SelectNodes(_LINK_ELEMENTS_XPATH);

			// Each Link must have exactly two child nodes: first a source (a brick provided port
			// or a module external consumed port), then a target (a brick consumed port or a
			// module external provided port). Swapping their order is rejected.
			foreach (XmlElement linkDefinition in linkDefinitionList)
			{
				// get the two endpoints of the link
				XmlElement ep1Definition = linkDefinition.FirstChild as XmlElement;
				XmlElement ep2Definition = linkDefinition.LastChild as XmlElement;
				// ChildNodes counts every node, so a comment inside a Link also makes the count
				// differ from two.
				if (ep1Definition == null || linkDefinition.ChildNodes.Count != 2 || ep2Definition == null)
				{
					// Here %1 is the link's outer XML and %2 is the module id.
					throw new XmlSchemaValidationException(_EXCEPTION_MODULECONFIG_INVALID_LINK_DEFINITION.Replace("%1", linkDefinition.OuterXml).Replace("%2", this.id));
				}

				// ep2IsProvidedPort becomes true when the second endpoint is a brick's
				// InternalConsumedPort, so below it means the target is a brick consumed port.
				bool ep1IsProvidedPort = false;
				bool ep2IsProvidedPort = false;

				// brick(deprecated : bricklet) provided port informations
				string sourceBrickOwnerIdValue = string.Empty;
				// Only the fields for the endpoint kinds actually found get filled. The others
				// stay empty and are not used.
				string sourceBrickPortIdValue = string.Empty;

				// module consumed port informations
				string sourceExternalPortIdValue = string.Empty;

				// brick(deprecated : bricklet) consumed port informations
				string targetBrickOwnerIdValue = string.Empty;
				string targetBrickPortIdValue = string.Empty;

				// module provided port informations
				string targetExternalPortIdValue = string.Empty;

				// which is the provided port?
				if (ep1Definition.Name.Equals(_INT_PROVIDEDPORT_ELEMENT_NAME))
				{
					// A brick's provided port is located by its ownerId and functionalPortId
					// attributes.
					sourceBrickOwnerIdValue = XmlUtils.GetSafeAttribute(ep1Definition, _INT_PORT_OWNERID_ATTRIBUTE_NAME);
					sourceBrickPortIdValue = XmlUtils.GetSafeAttribute(ep1Definition, _INT_PORT_PORTID_ATTRIBUTE_NAME);
					ep1IsProvidedPort = true;
				}
				else if (ep1Definition.Name.Equals(_EXT_CONSUMEDPORT_ELEMENT_NAME))
				{
					// The source is a port the module itself consumes from outside. It is known
					// only by its external id.
					sourceExternalPortIdValue = XmlUtils.GetSafeAttribute(ep1Definition, _EXT_PORT_PORTID_ATTRIBUTE_NAME);
				}
				else
				{
					// Any first endpoint other than these two element names makes the whole link
					// invalid.
					throw new XmlSchemaValidationException(_EXCEPTION_MODULECONFIG_INVALID_LINK_DEFINITION.Replace("%1", linkDefinition.OuterXml).Replace("%2", this.id));
				}

				// which is the consumed port?
				if (ep2Definition.Name.Equals(_INT_CONSUMEDPORT_ELEMENT_NAME))
				{
					// The target brick consumed port is located by the same two attribute names as
					// the source.
					targetBrickOwnerIdValue = XmlUtils.GetSafeAttribute(ep2Definition, _INT_PORT_OWNERID_ATTRIBUTE_NAME);
					targetBrickPortIdValue = XmlUtils.GetSafeAttribute(ep2Definition, _INT_PORT_PORTID_ATTRIBUTE_NAME);
					ep2IsProvidedPort = true;
				}
				else if (ep2Definition.Name.Equals(_EXT_PROVIDEDPORT_ELEMENT_NAME))
				{
					// The target is a port the module will expose to its owner under this external
					// id.
					targetExternalPortIdValue = XmlUtils.GetSafeAttribute(ep2Definition, _EXT_PORT_PORTID_ATTRIBUTE_NAME);
				}
				else
				{
					throw new XmlSchemaValidationException(_EXCEPTION_MODULECONFIG_INVALID_LINK_DEFINITION.Replace("%1", linkDefinition.OuterXml).Replace("%2", this.id));
				}

				// internal link
				if (ep1IsProvidedPort)
				{
					// brick provided port must exist
					if (!this.brickProvidedPorts.ContainsKey(sourceBrickOwnerIdValue) || !this.brickProvidedPorts[sourceBrickOwnerIdValue].ContainsKey(sourceBrickPortIdValue))
					{
						// Both levels of the map must contain the ids, which means the brick must
						// already have registered the port during its Load.
						throw new Exception(_EXCEPTION_UNEXISTING_BRICK_PROVIDED_PORT.Replace("%1", sourceBrickOwnerIdValue).Replace("%2", sourceBrickPortIdValue).Replace("%3", linkDefinition.OuterXml).Replace("%4", this.id));
					}
					IFunctionalPort brickProvidedPort = this.brickProvidedPorts[sourceBrickOwnerIdValue][sourceBrickPortIdValue];

					// port à consommé d'une brique
					if (ep2IsProvidedPort)
					{
						// brick consumed port : must exist
						if (!this.brickConsumedPorts.ContainsKey(targetBrickOwnerIdValue) || !this.brickConsumedPorts[targetBrickOwnerIdValue].ContainsKey(targetBrickPortIdValue))
						{
							throw new Exception(_EXCEPTION_UNEXISTING_BRICK_CONSUMED_PORT.Replace("%1", targetBrickOwnerIdValue).Replace("%2", targetBrickPortIdValue).Replace("%3", linkDefinition.OuterXml).Replace("%4", this.id));
						}
						TargetPortInformation brickConsumedPortInformations = this.brickConsumedPorts[targetBrickOwnerIdValue][targetBrickPortIdValue];

						// The brick's consumed port receives the provided port right away.
						this.LinkTwoBricks(brickProvidedPort, brickConsumedPortInformations);
					}
					// port à devenir "abstrait" du module
					else
					{
						// module provider port declaration
						this.PublishBrickPort(brickProvidedPort, targetExternalPortIdValue);
					}
				}
				else
				{
					// port à fournir de la brique
					if (ep2IsProvidedPort)
					{
						// nothing to link it's up to the module implementation expecting the port
						if (!this.brickConsumedPorts.ContainsKey(targetBrickOwnerIdValue) || !this.brickConsumedPorts[targetBrickOwnerIdValue].ContainsKey(targetBrickPortIdValue))
						{
							// The consumed port must exist, exactly as in the brick-to-brick case.
							throw new Exception(_EXCEPTION_UNEXISTING_BRICK_CONSUMED_PORT.Replace("%1", targetBrickOwnerIdValue).Replace("%2", targetBrickPortIdValue).Replace("%3", linkDefinition.OuterXml).Replace("%4", this.id));
						}
						TargetPortInformation brickConsumedPortInformations = this.brickConsumedPorts[targetBrickOwnerIdValue][targetBrickPortIdValue];

						// No wiring happens now. The brick gets the port only when SetConsumedPort
						// is later called on this module with this external id.
						this.StoreModuleConsumedPortLinkInformations(sourceExternalPortIdValue, brickConsumedPortInformations);
					}
					// generates an invalid configuration, only expecting cases
					else
					{
						// A link from an external consumed port straight to an external provided
						// port is refused.
						throw new Exception(_EXCEPTION_MODULECONFIG_INVALID_LINK_DEFINITION.Replace("%1", linkDefinition.OuterXml).Replace("%2", this.id));
					}
				}
			}
		}


		/// <summary>
		/// Links two specified bricks with the specified ports.
		/// </summary>
		/// <param name="sourceBrickProvidedPort"></param>
		/// <param name="targetBrickConsumedPortInformation"></param>
		private void LinkTwoBricks(IFunctionalPort sourceBrickProvidedPort, TargetPortInformation targetBrickConsumedPortInformation)
		{
			// These ids are read only to fill the error message.
			string sourceBrickOwnerIdValue = sourceBrickProvidedPort.Owner.FullId;
			string sourceBrickPortIdValue = sourceBrickProvidedPort.Id;

			string targetBrickOwnerIdValue = targetBrickConsumedPortInformation.OwnerId;
			string targetBrickPortIdValue = targetBrickConsumedPortInformation.ConsumedPortId;

			// the provided port must match the type of the consumed port
			if (!targetBrickConsumedPortInformation.ConsumedPortType.IsInstanceOfType(sourceBrickProvidedPort))
			{
				// The provided port object must be an instance of the consumer's declared type,
				// for example a class implementing the interface the brick consumes.
				throw new Exception(_EXCEPTION_MODULECONFIG_LINK_BAD_TYPES.Replace("%1", this.id).Replace("%2", sourceBrickOwnerIdValue).Replace("%3", sourceBrickPortIdValue).Replace("%4", targetBrickOwnerIdValue).Replace("%5", targetBrickPortIdValue));
			}

			// OwnerId is the id the brick passed to RegisterConsumedPort. It must be a key of
			// loadedBricks, or the indexer throws KeyNotFoundException.
			loadedBricks[targetBrickOwnerIdValue].SetConsumedPort(targetBrickPortIdValue, sourceBrickProvidedPort);
		}


		/// <summary>
		/// Defines the part of the module that will be provided to the other architecture elements.
		/// </summary>
		/// <param name="sourceBrickProvidedPort"></param>
		/// <param name="targetExternalPortId"></param>
		private void PublishBrickPort(IFunctionalPort sourceBrickProvidedPort, string targetExternalPortId)
		{
			string sourceBrickOwnerIdValue = sourceBrickProvidedPort.Owner.FullId;
			string sourceBrickPortIdValue = sourceBrickProvidedPort.Id;

			// Each external id may be backed by one brick port only. A second link to the same id
			// throws and names both competing sources.
			if (this.moduleProvidedPorts.ContainsKey(targetExternalPortId))
			{
				// conflict duplicated identifiants
				IFunctionalPort alreadyExist = this.moduleProvidedPorts[targetExternalPortId];
				throw new Exception(_EXCEPTION_MODULECONFIG_LINK_DUPLICATED_SOURCE.Replace("%1", this.id).Replace("%2", targetExternalPortId).Replace("%3", sourceBrickOwnerIdValue).Replace("%4", sourceBrickPortIdValue).Replace("%5", alreadyExist.Owner.Id).Replace("%6", alreadyExist.Id));
			}

			// The port is recorded locally and also registered with the owner under this module's
			// id, so the owner sees the module as the provider.
			this.moduleProvidedPorts.Add(targetExternalPortId, sourceBrickProvidedPort);
			this.elementOwner.RegisterProvidedPort(this.id, targetExternalPortId, sourceBrickProvidedPort);
		}

		/// <summary>
		/// Stores the brick ports that consume the specified module consumed port.
		/// </summary>
		/// <param name="sourceExternalPortIdValue"></param>
		/// <param name="targetBrickConsumedPortInformation"></param>
		private void StoreModuleConsumedPortLinkInformations(string sourceExternalPortIdValue, TargetPortInformation targetBrickConsumedPortInformation)
		{
			// The list is created on the first link for an external id. Later links with the same
			// id append to it, for example links to A/in and B/in give a list of two.
			if (!this.moduleConsumedPortInformations.ContainsKey(sourceExternalPortIdValue))
			{
				this.moduleConsumedPortInformations.Add(sourceExternalPortIdValue, new List<TargetPortInformation>());
			}

			this.moduleConsumedPortInformations[sourceExternalPortIdValue].Add(targetBrickConsumedPortInformation);
			// The owner is told on every stored link, each time with the type expected by the
			// brick consumed port.
			this.elementOwner.RegisterConsumedPort(this.id, sourceExternalPortIdValue, targetBrickConsumedPortInformation.ConsumedPortType);
		}

		#region IArchitectureElementOwner

		/// <summary>
		/// Bricks call this with their own id. The inner map is created on demand, and only the
		/// first registration of a port id is kept; later ones are silently ignored.
		/// </summary>
		public void RegisterConsumedPort(string architectureElementId, string consumedPortId, Type consumedportType)
		{
			if (!this.brickConsumedPorts.ContainsKey(architectureElementId))
			{
				this.brickConsumedPorts[architectureElementId] = new Dictionary<string, TargetPortInformation>();
			}

			Dictionary<string, TargetPortInformation> elementConsumedPorts = this.brickConsumedPorts[architectureElementId];
			if (!elementConsumedPorts.ContainsKey(consumedPortId))
			{
				TargetPortInformation TargetPortInformation = new TargetPortInformation(architectureElementId, consumedPortId, consumedportType);
				elementConsumedPorts.Add(consumedPortId, TargetPortInformation);
			}
		}
		/// <summary>
		/// This mirrors RegisterConsumedPort: the first port registered under an id wins and any
		/// later one is dropped.
		/// </summary>
		public void RegisterProvidedPort(string architectureElementId, string providedPortId, IFunctionalPort providedPort)
		{
			// register module
			if (!this.brickProvidedPorts.ContainsKey(architectureElementId))
			{
				this.brickProvidedPorts[architectureElementId] = new Dictionary<string, IFunctionalPort>();
			}

			Dictionary<string, IFunctionalPort> elementProvidedPorts = this.brickProvidedPorts[architectureElementId];
			if (!elementProvidedPorts.ContainsKey(providedPortId))
			{
				elementProvidedPorts.Add(providedPortId, providedPort);
			}
		}
		public void UnregisterConsumedPorts(string architectureElementId)
		{
		}
		public void UnregisterProvidedPorts(string architectureElementId)
		{
		}

		#endregion IArchitectureElementOwner


		/// <summary>
		/// Forwards to every loaded brick.
		/// </summary>
		public override void BeforeRelease()
		{
			foreach (IArchitectureElement loadedBrick in this.loadedBricks.Values)
			{
				loadedBrick.BeforeRelease();
			}
		}


		protected override void OnInitialize()
		{
			
		}

		/// <summary>
		/// Returns the files of the module's lang data folder, read from the zip archive when the
		/// data folder is zipped and from disk otherwise. Returns null when the folder does not
		/// exist.
		/// </summary>
		private string[] FillTranslationsDico()
		{
			string[] filesPath = null;
			string langFolderAbsPath = kernel.GetFullAbsoluteDataPath(this, "lang");
			bool existOnFile = false;
			if (kernel != null && kernel.FilesManager.DataFolderZipped)
			{
                existOnFile = kernel.FilesManager.IsDirectory(langFolderAbsPath);
                if (existOnFile)
				{
					filesPath = kernel.FilesManager.GetAbsoulteDataPathFromZip(langFolderAbsPath);
				}
			}
			else
			{
                existOnFile = Directory.Exists(langFolderAbsPath);
                if (existOnFile)
				{
					// Directory.GetFiles returns full paths of top-level files only. Subfolders of
					// lang are not searched.
					filesPath = Directory.GetFiles(langFolderAbsPath);
				}
			}
			return filesPath;
		}

		/// <summary>
		/// Called when the element must load its data.
		/// </summary>
		/// <param name="moduleSavedData"></param>
		protected override void OnLoadData(XmlElement moduleSavedData)
		{
			// Steps, in order: check the element name and module id, run any converter chain, then
			// hand each BrickData element to the brick it names.
			DateTime mdebut = DateTime.Now;
			// This is cleared so that an error from an earlier load cannot cut this load short.
			this.errorMessageReceived = null;
			// module clone needs to check identifier first
			if (moduleSavedData == null || !moduleSavedData.Name.Equals(_MODULEDATA_ELEMENT_NAME))
			{
				// A null element puts an empty string into the message instead of XML.
				throw new XmlSchemaValidationException(_EXCEPTION_MODULEDATA_CORRUPTED.Replace("%1", moduleSavedData == null ? string.Empty : moduleSavedData.OuterXml));
			}

			string moduleDataId = XmlUtils.GetSafeAttribute(moduleSavedData, _MODULEDATA_MODULEID_ATTRIBUTE_NAME);
			// The id comparison is an ordinal, case-sensitive match against this module's id.
			if (!moduleDataId.Equals(this.id))
			{
				throw new Exception(_EXCEPTION_WRONG_MODULEDATA.Replace("%1", moduleDataId).Replace("%2", this.id));
			}

			// module clone needs conversion if necessary
			bool needConversion = this.CheckDataCompatibility(moduleSavedData);
			if (!needConversion)
			{
				return;
			}

			// Converters are applied in list order, each reading the previous step's output,
			// starting from the version CheckDataCompatibility leaves in
			// SavedCompatibilityVersion.
			List<SerializationConverterInformation> converterList = this.converterInformations.GetConverters(this.SavedCompatibilityVersion);
			XmlElement convertedElementData = moduleSavedData;

			// we process all converter to the desired version
			foreach (SerializationConverterInformation converterInformations in converterList)
			{
				// we put the new version of the data in the same XmlDocument
				XmlElement previousElementData = convertedElementData;
				// Each step appends a new ModuleData sibling to the same parent. After a 1→2→3
				// chain the parent holds the original plus two new elements, and the last one
				// (version 3) is what the bricks read.
				convertedElementData = moduleSavedData.OwnerDocument.CreateElement(_MODULEDATA_ELEMENT_NAME);
				moduleSavedData.ParentNode.AppendChild(convertedElementData);
				// The new element carries the converter's target version and this module's id.
				convertedElementData.SetAttribute(_MODULEDATA_VERSION_ATTRIBUTE_NAME, converterInformations.ToVersion.ToString());
				convertedElementData.SetAttribute(_MODULEDATA_MODULEID_ATTRIBUTE_NAME, this.id);

				// we get the converter object
				ISerializationConverter converter = converterInformations.LoadConverter();

				// call the conversion on the converter
				try
				{
					// A failing converter aborts the whole load. Only the inner message is kept in
					// the rethrown exception.
					converter.Convert(previousElementData, convertedElementData, kernel);
				}
				catch (Exception ex)
				{
					throw new Exception(_EXCEPTION_CONVERSION_CANCELED.Replace("%1", converterInformations.FromVersion.ToString()).Replace("%2", converterInformations.ToVersion.ToString()).Replace("%3", ex.Message));
				}
			}

			// The relative XPath selects only BrickData children directly under the converted
			// element.
			XmlNodeList brickDataList = convertedElementData.SelectNodes(_BRICKDATA_ELEMENTS_XPATH);

			foreach (XmlElement brickData in brickDataList)
			{
				// BrickData uses the same brickId attribute name as BrickContext.
				string brickId = XmlUtils.GetSafeAttribute(brickData, _BRICKCONTEXT_BRICKID_ATTRIBUTE_NAME);
				// unknown bricks are ignored
				if (this.loadedBricks.ContainsKey(brickId))
				{
					// Unlike OnLoadContext, a BrickData for a brick id that is not loaded is
					// skipped without error.
					this.loadedBricks[brickId].LoadData(brickData);
				}
				// Once any error message has been received through NotifyErrorMessage, the
				// remaining brick data is skipped; the flag is cleared at the start of each
				// load, so an earlier error does not stop later loads.
				if (this.errorMessageReceived != null)
				{
					break;
				}
			}
			DateTime mfin = DateTime.Now;

			TimeSpan tsp = mfin - mdebut;
			totalDuration += tsp;
			System.Diagnostics.Debug.WriteLine("Module:OnLoadData ;" + this.Id + "; Duration :;" + tsp.TotalSeconds.ToString());
			System.Diagnostics.Debug.WriteLine("Module:OnLoadData ;" + this.Id + "; TotalDuration :;" + totalDuration.TotalSeconds.ToString());
		}

		public override void PrepareToInitialize()
		{
			DateTime mdebut = DateTime.Now;
			// The module registers itself with an empty dependency list before each brick
			// prepares.
			this.kernel.ModulesManager.RegisterInitializationDependencies(this, new List<IArchitectureElement>());
			foreach (IArchitectureElement loadedBrick in this.loadedBricks.Values)
			{
				loadedBrick.PrepareToInitialize();
			}

			DateTime mfin = DateTime.Now;

			TimeSpan tsp = mfin - mdebut;
			totalDuration += tsp;
			System.Diagnostics.Debug.WriteLine("Module:PrepareToInitialize ;" + this.Id + "; Duration :;" + tsp.TotalSeconds.ToString());
			System.Diagnostics.Debug.WriteLine("Module:PrepareToInitialize ;" + this.Id + "; TotalDuration :;" + totalDuration.TotalSeconds.ToString());
		}

		/// <summary>
		/// Called when all the modules are loaded and the links between the bricks are done.
		/// </summary>
		protected override void OnPostLoadData()
		{
			// Forwards to every loaded brick.
			foreach (IArchitectureElement loadedBrick in this.loadedBricks.Values)
			{
				loadedBrick.PostLoadData();
			}
		}


		/// <summary>
		/// Called when module must release every resource.
		/// </summary>
		protected override void OnPrepareToRelease()
		{
			// Release order: release every port in brickProvidedPorts, unregister this module's
			// ports from the owner, let each brick prepare, unregister this element, clear all
			// maps, then drop translations.
			foreach (Dictionary<string, IFunctionalPort> functionalPorts in this.brickProvidedPorts.Values)
			{
				foreach (IFunctionalPort functionalPort in functionalPorts.Values)
				{
					// This covers every port any child element registered, including ports that
					// were published as module ports.
					functionalPort.Release();
				}
			}

			this.UnregisterFunctionalPorts();

			foreach (IArchitectureElement loadedBrick in this.loadedBricks.Values)
			{
				string loadedBrickFullId = loadedBrick.FullId;

				System.Diagnostics.Debug.WriteLine("Brick %1 PrepareToRelease started ...".Replace("%1", loadedBrickFullId));
				loadedBrick.PrepareToRelease();
				System.Diagnostics.Debug.WriteLine("Brick %1 PrepareToRelease ended.".Replace("%1", loadedBrickFullId));
			}

			// The module is removed from the kernel's element registry under its full id.
			this.kernel.ElementsProvider.UnregisterElement(this.FullId);

			// Clearing the maps lets a later OnLoad run again; otherwise loadedBricks.Add would
			// throw on ids that are already present.
			this.brickProvidedPorts.Clear();
			this.brickConsumedPorts.Clear();
			this.moduleProvidedPorts.Clear();
			this.moduleConsumedPortInformations.Clear();
			this.loadedBricks.Clear();
			// This makes the next Start look up the languages manager and load translations again.
			this.isFirstStart = true;

			if (this.translationsAdded && this.languagesgManager != null)
			{
				// FullId is the key used when the translations were added in Start.
				this.languagesgManager.RemoveTranslation(FullId);
			}
		}

		private void UnregisterFunctionalPorts()
		{
			this.elementOwner.UnregisterProvidedPorts(this.id);
			this.elementOwner.UnregisterConsumedPorts(this.id);
		}


		/// <summary>
		/// Writes a ModuleData element with the id, element version and compatibility version that
		/// OnLoadData checks on reload. Each brick then appends its own data under it.
		/// </summary>
		public override void Save(XmlElement parentData)
		{
			XmlElement moduleSavedData = parentData.OwnerDocument.CreateElement(_MODULEDATA_ELEMENT_NAME);
			moduleSavedData.SetAttribute(_MODULEDATA_MODULEID_ATTRIBUTE_NAME, this.id);
			moduleSavedData.SetAttribute(_MODULEDATA_VERSION_ATTRIBUTE_NAME, this.elementVersion.ToString());
			moduleSavedData.SetAttribute(_COMPATIBILITY_VERSION_ATTRIBUTE_NAME, this.dataCompatibilityVersion.ToString());
			parentData.AppendChild(moduleSavedData);

			foreach (string brickId in this.loadedBricks.Keys)
			{
				this.loadedBricks[brickId].Save(moduleSavedData);
			}
		}
		/// <summary>
		/// Called by the owner with a port for one of the module's external consumed ports. The
		/// port is handed to every brick port stored for that id, for example both A/in and B/in.
		/// An id never linked throws.
		/// </summary>
		public override void SetConsumedPort(string consumedPortId, IFunctionalPort functionalPort)
		{
			if (!this.moduleConsumedPortInformations.ContainsKey(consumedPortId))
			{
				throw new Exception(_EXCEPTION_UNKNOWN_CONSUMED_PORT.Replace("%1", this.id).Replace("%2", consumedPortId));
			}

			List<TargetPortInformation> TargetPortInformations = this.moduleConsumedPortInformations[consumedPortId];
			foreach (TargetPortInformation TargetPortInformation in TargetPortInformations)
			{
				loadedBricks[TargetPortInformation.OwnerId].SetConsumedPort(TargetPortInformation.ConsumedPortId, functionalPort);
			}
		}
		/// <summary>
		/// The first Start attaches translations when exactly one languages manager exists. With
		/// none or several it only writes a debug line. After that it starts every brick and marks
		/// the module started.
		/// </summary>
		public override void Start()
		{
			DateTime mdebut = DateTime.Now;
			if (this.isFirstStart)
			{
				this.isFirstStart = false;

				IList<ILanguagesManager> l = this.kernel.ElementsProvider.GetElements<ILanguagesManager>();
				if (l.Count == 1)
				{
					this.languagesgManager = l[0];
					// FillTranslationsDico may return null here when the lang folder does not
					// exist.
					this.languagesgManager.AddTranslationsFromFiles(FullId, this.FillTranslationsDico());
					this.translationsAdded = true;
				}
				else
				{
					System.Diagnostics.Debug.WriteLine("There is no LanguagesManager in the application.");
				}
			}

			foreach (IArchitectureElement loadedBrick in this.loadedBricks.Values)
			{
				loadedBrick.Start();
			}
			this.isModuleStarted = true;

			DateTime mfin = DateTime.Now;

			TimeSpan tsp = mfin - mdebut;
			totalDuration += tsp;

			System.Diagnostics.Debug.WriteLine("Module:Start ;" + this.Id + "; Duration :;" + tsp.TotalSeconds.ToString());
			System.Diagnostics.Debug.WriteLine("Module:Start ;" + this.Id + "; TotalDuration :;" + totalDuration.TotalSeconds.ToString());
		}
		/// <summary>
		/// Stops every brick and clears the flag read by IsStarted.
		/// </summary>
		public override void Stop()
		{
			foreach (IArchitectureElement loadedBrick in this.loadedBricks.Values)
			{
				loadedBrick.Stop();
			}
			this.isModuleStarted = false;
		}

		/// <summary>
		/// Each BrickContext child must name a loaded brick, or the method throws. Its first child
		/// element, or null when that node is not an element, is the brick's context data. The
		/// whole BrickContext element is then passed to RegisterElement.
		/// </summary>
		protected override void OnLoadContext(XmlElement elementContext)
		{
			DateTime mdebut = DateTime.Now;
			XmlNodeList brickContextList = elementContext.SelectNodes(_BRICKCONTEXT_ELEMENTS_XPATH);

			foreach (XmlElement brickContext in brickContextList)
			{
				string brickId = XmlUtils.GetSafeAttribute(brickContext, _BRICKCONTEXT_BRICKID_ATTRIBUTE_NAME);
				if (!this.loadedBricks.ContainsKey(brickId))
				{
					throw new Exception(_EXCEPTION_UNKNOWN_BRICK.Replace("%1", this.FullId).Replace("%2", brickId));
				}

				XmlElement brickContextData = brickContext.FirstChild as XmlElement;

				this.loadedBricks[brickId].LoadContext(brickContextData);
				this.loadedBricks[brickId].RegisterElement(brickContext);
			}
			DateTime mfin = DateTime.Now;

			TimeSpan tsp = mfin - mdebut;
			totalDuration += tsp;
			System.Diagnostics.Debug.WriteLine("Module:OnLoadContext ;" + this.Id + "; Duration :;" + tsp.TotalSeconds.ToString());
			System.Diagnostics.Debug.WriteLine("Module:OnLoadContext ;" + this.Id + "; TotalDuration :;" + totalDuration.TotalSeconds.ToString());
		}

		#region Domains part

		/// <summary>
		/// The same domain id and lists go unchanged to every brick, so a brick that modifies a
		/// list affects those after it.
		/// </summary>
		public override void NotifyDomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
		{

			foreach (IArchitectureElement loadedBrick in this.loadedBricks.Values)
			{
				loadedBrick.NotifyDomainInformationsListChanged(domainId, addedInformations, removedInformations);
			}


		}

		/// <summary>
		/// Forwards the added domain and its information list to every brick.
		/// </summary>
		public override void NotifyDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
		{
			foreach (IArchitectureElement loadedBrick in this.loadedBricks.Values)
			{
				loadedBrick.NotifyDomainAdded(addedRemoteDomainId, addedRemoteDomainInformationsList);
			}
		}

		/// <summary>
		/// Forwards the removed domain id to every brick.
		/// </summary>
		public override void NotifyDomainRemoved(string removedRemoteDomainId)
		{
			foreach (IArchitectureElement loadedBrick in this.loadedBricks.Values)
			{
				loadedBrick.NotifyDomainRemoved(removedRemoteDomainId);
			}
		}

		/// <summary>
		/// True after Start completes and false after Stop. OnPrepareToRelease does not change it.
		/// </summary>
		public bool IsStarted
		{
			get
			{
				return isModuleStarted;
			}
		}

		#endregion

		#region NotifyErrorMessage

		/// <summary>
		/// Recording the error makes a running OnLoadData stop after the current brick. The message
		/// is also passed on to the owner.
		/// </summary>
		public void NotifyErrorMessage(ErrorMessage errorMessage)
		{
			this.errorMessageReceived = errorMessage;
			this.elementOwner.NotifyErrorMessage(errorMessage);
		}

		#endregion
	}
}
