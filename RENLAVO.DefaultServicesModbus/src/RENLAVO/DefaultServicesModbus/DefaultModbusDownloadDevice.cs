/*
 * Writes every parameter of each model's "ModbusSL_DownloadDevice" group tree to the owning device
 * over a single Modbus connection. DoExecute loads the transfer settings, connects and writes each
 * Value at its mbAddress through WriteOneAttribute. It then disconnects and returns a one-element
 * array with the combined result. When the connection fails nothing is written and the result
 * stays true.
 */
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
using Tools.Xml;
using ArchitectureLayer.Architecture;
using ParametersManager.Descriptors.DataTypes;
using ArchitectureLayer.Architecture.Attributes;
using System.Diagnostics;

namespace RENLAVO.DefaultServicesModbus
{
	[DefaultService( true)]
	public class DefaultModbusDownloadDevice : CommonSyncMBService
	{
		private const string DOWNLOAD_DEVICE_SERVICE_ID = "DownloadDevice";
		private readonly IDeviceBrick deviceToDownload;
		private string connectionId;
		private readonly IProtocolsManagerPort protocolsManager;
		private const int TIME_OUT = 30000;

		#region Protocols ids
		private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
		#endregion Protocols ids

		public DefaultModbusDownloadDevice( IDeviceBrick serviceOwner)
			: base( DOWNLOAD_DEVICE_SERVICE_ID, serviceOwner)
		{
			this.deviceToDownload = serviceOwner;
			protocolsManager = deviceToDownload.ProtocolsManager;
		}

		protected override object[] DoExecute( params object[] arguments)
		{
			this.ReadTransferConfig( kernel);
			bool globalRes = true;
			Connect();
			if( connectionId != null)
			{
				IParametersManagerPort pManager;
				pManager = deviceToDownload.ParametersManager;
				IList<IModel> modelList = pManager.GetModels();

				IGroup toDownload;
				foreach( IModel model in modelList)
				{
					toDownload = model.GetGroup( "ModbusSL_DownloadDevice");
					if( toDownload != null)
					{
						// &= evaluates every group, so later groups are still written after a
						// failure.
						globalRes &= LaunchDownload( toDownload);
					}
				}
				Disconnect();
			}
			return new object[] { globalRes};
		}

		/// <summary>
		/// Uses the user's address under this protocol id and 0xF8 otherwise; a null or empty reply
		/// leaves connectionId null, and DoExecute then skips the download.
		/// </summary>
		private void Connect()
		{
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
			}
			else
			{
				connectionId = null;
			}
		}

		/// <summary>
		/// The reply checks run only in debug builds; connectionId is cleared either way.
		/// </summary>
		private void Disconnect()
		{
			object[] discoRes;
			discoRes = protocolsManager.Disconnect( connectionId, TIME_OUT);
			System.Diagnostics.Debug.Assert( discoRes.Length == 1);
			System.Diagnostics.Debug.Assert( (string)discoRes[ 0] == connectionId);
			connectionId = null;
		}

		/// <summary>
		/// Writes a group's own parameters before recursing into its subgroups, and attempts every
		/// parameter even after one fails.
		/// </summary>
		private bool LaunchDownload( IGroup rootGroup)
		{
			bool globalRes = true;
			foreach( IParameter p in rootGroup.GetParameters())
			{
				globalRes &= DownloadOneParameter( p);
			}
			foreach( IGroup subgroup in rootGroup.GetSubgroups())
			{
				globalRes &= LaunchDownload( subgroup);
			}
			return globalRes;
		}

		/// <summary>
		/// ushort.Parse throws unless "mbAddress" is a whole number from 0 to 65535. The result is
		/// false when the value is not a whole number or a register write gets a bad reply.
		/// </summary>
		private bool DownloadOneParameter( IParameter param)
		{
			bool globalRes = false;
			IAttribute mbAddressAttribute = param.GetAttribute( "mbAddress");
			string strAdd = mbAddressAttribute.AsString();
			ushort add = ushort.Parse( strAdd);

			IAttribute toWriteInDevice = param.GetAttribute( "Value");
			Debug.Assert( toWriteInDevice != null);

			globalRes = WriteOneAttribute( protocolsManager, toWriteInDevice, add, this.connectionId);
			return globalRes;
		}
	}
}
