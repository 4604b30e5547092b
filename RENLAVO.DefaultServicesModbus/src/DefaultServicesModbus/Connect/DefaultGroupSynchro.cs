/*
 * Polls device parameters over Modbus so their Value attributes follow the hardware, reading one
 * parameter per loop step. BeforeRun loads the transfer settings and walks the owner's sub-devices
 * recursively. It builds one UpdateGroup for each model that has the group named by
 * GetGroupToUpdate, sets the loop wait time and opens the connection that every later read uses.
 * Each DoOneStep lets the current UpdateGroup read its next parameter and moves on when that group
 * finishes a pass, wrapping back to the first group. AfterRun drops the groups and closes the
 * connection.
 */
using System;
using System.Collections;
using System.Diagnostics;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.DefaultServicesModbus.Common;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;
using System.IO;
using System.Xml;
using Tools.Xml;
using ArchitectureLayer.Architecture;
using KernelInterfaces.Architecture;

namespace DefaultServicesModbus.Connect
{
	public abstract class DefaultGroupSynchro : AsynchronousServiceLoop
	{
		#region protected ArchitectureLayer.Architecture.Service
		protected abstract string GetGroupToUpdate();
		#endregion protected ArchitectureLayer.Architecture.Service

		private readonly List<UpdateGroup> updateGroups;
		private readonly IDeviceBrick systemDevice;
		private readonly IProtocolsManagerPort protocolsManager;
		private string connectionId;
		private const int TIME_OUT = 30000;
		#region Synchronization Management Elements
		private int currentGroupIndex;
		#endregion Synchronization Management Elements

		#region Protocols ids
		/// <summary>
		/// When the working physical protocol has this id, the slave address comes from the user's
		/// connection info instead of the fixed 0xF8.
		/// </summary>
		private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
		#endregion Protocols ids

		private RENLAVO.DefaultServicesModbus.Common.TransferConfig transferConfiguration;
		private bool configFileRead;

		public DefaultGroupSynchro( string serviceId, IDeviceBrick serviceOwner)
			: base( serviceId, serviceOwner)
		{
			connectionId = null;
			currentGroupIndex = 0;
			systemDevice = serviceOwner;
			protocolsManager = systemDevice.ProtocolsManager;
			updateGroups = new List<UpdateGroup>();
		}
	
		/// <summary>
		/// Loads "ModbusTransferConfig" at most once; a missing file gives 2-byte blocks in big-endian
		/// order, as the Modbus writes take them, and is tried again on the next call.
		/// </summary>
		protected void ReadTransferConfig( IKernel kernel)
		{
		if( !configFileRead)
			{
				string fileFullPath = kernel.GetFullAbsoluteBinPath("./protocols/ModbusProtocol.config");
				if(File.Exists(fileFullPath))
				{
					XmlReader reader = Reading.CreateXmlReaderFromFile(fileFullPath,true,true);
					reader.ReadToFollowing("ModbusTransferConfig");
					string blockSizeAsStr = reader.GetAttribute("blockSize");
					string littleEndianAsStr = reader.GetAttribute("littleEndian");
					transferConfiguration = new RENLAVO.DefaultServicesModbus.Common.TransferConfig();
					transferConfiguration.blockSize = ushort.Parse( blockSizeAsStr);
					transferConfiguration.littleEndian = bool.Parse( littleEndianAsStr);
					configFileRead = true;
					reader.Close();
				}
				else
				{
					transferConfiguration = new RENLAVO.DefaultServicesModbus.Common.TransferConfig();
				}
			}
		}
		/// <summary>
		/// Reads one parameter per call when groups exist; the index advances only when
		/// UpdateNextParameter reports the end of a pass. With groups of 3 and 1 parameters, steps
		/// read g0 p1, p2 and p3 (index becomes 1), then g1 p1 (index becomes 2), and the next step
		/// wraps to g0 p1.
		/// </summary>
		protected override void DoOneStep()
		{
			if( updateGroups.Count != 0)
			{
				if( updateGroups.Count == currentGroupIndex)
				{
					currentGroupIndex = 0;
				}
				bool res;
				res = updateGroups[ currentGroupIndex].UpdateNextParameter(connectionId);
				if( !res)
				{
					currentGroupIndex++;
				}
			}
		}
		
		/// <summary>
		/// Adds this device's matching groups before recursing into its sub-devices. Each
		/// UpdateGroup keeps the transferConfiguration object that exists at this moment, so
		/// ReadTransferConfig has to run first.
		/// </summary>
		private void AddUpdateGroupRec( IDeviceBrick deviceBrick)
		{
			IParametersManagerPort pm = deviceBrick.ParametersManager;
			IGroup toMonitor = null;
			string toSynchro = GetGroupToUpdate();
			foreach( IModel model in pm.GetModels())
			{
				toMonitor = model.GetGroup( toSynchro);
				if( toMonitor != null)
				{
					updateGroups.Add( new UpdateGroup( deviceBrick, toMonitor, protocolsManager, this.kernel.MessageExecutor, this.transferConfiguration));
			}
			}
			foreach( IDeviceBrick device in deviceBrick.SubDevices.Values)
			{
				AddUpdateGroupRec( device);
			}
		}

		#region Expert Methods

		/// <summary>
		/// Expects one argument, the wait time as a boxed int; any other type makes the cast throw.
		/// Groups are built even when the connection then fails, in which case false is returned
		/// and connectionId stays null.
		/// </summary>
		public override bool BeforeRun( params object[] arguments)
		{
			Debug.Assert( arguments.Length == 1);
			ReadTransferConfig( kernel);
			bool success;
			foreach( IDeviceBrick device in systemDevice.SubDevices.Values)
			{
				AddUpdateGroupRec( device);
			}
			this.ChangeWaitTime( (int)arguments[ 0]);
			object[] connectionRes = null;
			string workingPhysicalProtocol = protocolsManager.GetWorkingPhysicalProtocol();
			if( workingPhysicalProtocol == MODBUS_SL_ID)
			{
				object[] connectionInfo;
				connectionInfo = protocolsManager.GetUserConnectionInfoAsObjects();
				connectionRes = protocolsManager.Connect( (byte)connectionInfo[ 0], TIME_OUT);
			}
			else
			{
				connectionRes = protocolsManager.Connect( (byte)0xF8,TIME_OUT); //248
			}
			if( connectionRes != null && connectionRes.Length != 0)
			{
				connectionId = (string)connectionRes[ 0];
				success = true;
			}
			else
			{
				connectionId = null;
				success = false;
			}
			return success;
		}
		/// <summary>
		/// Clears the groups whether or not the run was interrupted. If the first element of the
		/// Disconnect reply differs from the connection id, the connection is aborted; an empty
		/// reply skips that check.
		/// </summary>
		public override object[] AfterRun( bool interupted, params object[] arguments)
		{
			updateGroups.Clear();
			if( connectionId != null)
			{
				object[] disconnectRes = null;
				disconnectRes = protocolsManager.Disconnect(connectionId, TIME_OUT);
				if( disconnectRes.Length >= 1)
				{
					if(( string)disconnectRes[ 0] != connectionId)
					{
						protocolsManager.Abort( connectionId);
					}
				}
				connectionId = null;
			}
			return new object[ 0];
		}

		#endregion
	}

	/// <summary>
	/// Cycles through all parameters of one group tree, with one enumerator for each group or
	/// subgroup that has parameters, in pre-order. Between calls currentEnumerator sits on the next
	/// parameter to read; it is null when the tree has none.
	/// </summary>
	internal class UpdateGroup
	{
		private delegate void UpdateParam( IParameter param,string connectionId);

		private IGroup toMonitor;
		private List<IEnumerator<IParameter>> enumerators;
		private IEnumerator<IParameter> currentEnumerator;
		private int currentEnumeratorIndex;
		private IProtocolsManagerPort protocolManager;
		private IMessageExecutor messageExecutor;
		private IDeviceBrick deviceToUpdate;
		private RENLAVO.DefaultServicesModbus.Common.TransferConfig transferConfiguration;
		public UpdateGroup( IDeviceBrick deviceBrick, IGroup toMonitor, IProtocolsManagerPort protocolsManager, IMessageExecutor messageExecutor, RENLAVO.DefaultServicesModbus.Common.TransferConfig transferConfiguration)
		{
			this.deviceToUpdate = deviceBrick;
			this.toMonitor = toMonitor;
			this.transferConfiguration = transferConfiguration;
			this.protocolManager = protocolsManager;
			this.messageExecutor = messageExecutor;
			enumerators = new List<IEnumerator<IParameter>>();
			AppendEnumerator( toMonitor);
			if( enumerators.Count != 0)
			{
				currentEnumeratorIndex = 0;
				currentEnumerator = enumerators[ currentEnumeratorIndex];
				currentEnumerator.MoveNext();
			}
		}
		/// <summary>
		/// Groups with a null or empty parameter list add no enumerator, so MoveNext after
		/// switching enumerators always lands on a parameter. A parameterless root with subgroups A
		/// (2 parameters), B (none) and C (1) gives [A, C].
		/// </summary>
		private void AppendEnumerator( IGroup rootGroup)
		{
			IList<IParameter> parameters = rootGroup.GetParameters();
			if( parameters != null && parameters.Count != 0)
			{
				enumerators.Add( parameters.GetEnumerator());
			}
			foreach( IGroup subGroup in rootGroup.GetSubgroups())
			{
				AppendEnumerator( subGroup);
			}
		}
		/// <summary>
		/// Reads the current parameter, then advances. Returns false when the last enumerator is
		/// exhausted, after wrapping to the first, or when there are no parameters. With [A(2),
		/// C(1)], calls read A1 (true), A2 (true, now on C1) and C1 (false, back on A1). Rewinding
		/// relies on Reset restoring each enumerator.
		/// </summary>
		public bool UpdateNextParameter( string connectionId)
		{
			bool upToDate = false;
			bool globalRes = currentEnumerator != null;
			if( currentEnumerator != null)
			{
				IParameter currentParam = currentEnumerator.Current;
				UpdateOneParameter( currentParam, connectionId);
				upToDate = currentEnumerator.MoveNext();
				if( !upToDate)
				{
					currentEnumerator.Reset();
					currentEnumeratorIndex++;
					if( currentEnumeratorIndex == enumerators.Count)
					{
						currentEnumeratorIndex = 0;
						globalRes = false;
					}
					currentEnumerator = enumerators[ currentEnumeratorIndex];
					currentEnumerator.MoveNext();
				}
			}
			return globalRes;
		}

		/// <summary>
		/// Skips parameters whose "editing" attribute is true. It reads 2 registers for exactly
		/// Int32Type or UInt32Type and 1 for every other type; a null read leaves the value
		/// unchanged.
		/// </summary>
		private void UpdateOneParameter( IParameter param,string connectionId)
		{
			IAttribute editingAttribute = param.GetAttribute( "editing");
			bool editing = editingAttribute.AsBoolean();
			if( !editing)
			{
				IAttribute mbAddressAttribute = param.GetAttribute( "mbAddress");
				string strAdd = mbAddressAttribute.AsString();
				ushort add = ushort.Parse( strAdd);

				IAttribute bindedAttribute = param.GetAttribute( "Value");
				Debug.Assert( bindedAttribute != null);
				IDataType dataType = bindedAttribute.DataType;
				//Lecture
				ushort regNbr = 1;
				if( dataType.GetType() == typeof(UInt32Type)
					|| dataType.GetType() == typeof(Int32Type))
				{
					regNbr = 2;
				}
				string res = RENLAVO.DefaultServicesModbus.Common.CommonSyncMBService.ReadAsHexString( protocolManager,connectionId, add, regNbr,this.transferConfiguration.littleEndian,transferConfiguration.blockSize);
				if( res != null)
				{
					// "0000012C" becomes "12c"; an all-zero reply such as "0000" trims to empty
					// and is replaced by "0".
					res = res.TrimStart( new char[] { '0'}).ToLower();
					if( res == string.Empty)
					{
						res = "0";
					}
					bool change = bindedAttribute.ChangeFromHexString( deviceToUpdate, res);
					Debug.Assert( change);
				}
			}
		}
	}
}
