/*
 * Reads every parameter of each model's "ModbusSL_UploadDevice" group tree from the owning device
 * over a single Modbus connection and stores it in the parameter's Value attribute. DoExecute
 * loads the transfer settings, connects, walks the groups and disconnects. It returns a
 * one-element array with the combined result; when the connection fails nothing is read and the
 * result stays true.
 */
using System;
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
	public class DefaultModbusUploadDevice : CommonSyncMBService
	{
		private const string UPLOAD_DEVICE_SERVICE_ID = "UploadDevice";
		private readonly IDeviceBrick deviceToUpload;
		private string connectionId;
		private readonly IProtocolsManagerPort protocolsManager;
		private const int TIME_OUT = 30000;

		#region Protocols ids
		private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
		#endregion Protocols ids

		public DefaultModbusUploadDevice( IDeviceBrick serviceOwner)
			: base( UPLOAD_DEVICE_SERVICE_ID, serviceOwner)
		{
			this.deviceToUpload = serviceOwner;
			protocolsManager = deviceToUpload.ProtocolsManager;
		}

		protected override object[] DoExecute( params object[] arguments)
		{
			this.ReadTransferConfig( kernel);
			bool globalRes = true;
			Connect();
			if( connectionId != null)
			{
				IParametersManagerPort pManager;
				pManager = deviceToUpload.ParametersManager;
				IList<IModel> modelList = pManager.GetModels();

				IGroup toUpload;
				foreach( IModel model in modelList)
				{
					toUpload = model.GetGroup( "ModbusSL_UploadDevice");
					if( toUpload != null)
					{
						// &= keeps reading the remaining groups after a failed read.
						globalRes &= LaunchUpload( toUpload);
					}
				}
				Disconnect();
			}
			return new object[] { globalRes};
		}

		/// <summary>
		/// Same rule as the download service: the user's address under this protocol id and 0xF8
		/// otherwise, with connectionId left null on a null or empty reply.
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
		/// Reply checks are debug assertions only; connectionId is cleared either way.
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
		/// Reads a group's own parameters first, then recurses into its subgroups, attempting each
		/// parameter even after a failure.
		/// </summary>
		private bool LaunchUpload( IGroup rootGroup)
		{
			bool globalRes = true;
			foreach( IParameter p in rootGroup.GetParameters())
			{
				globalRes &= UploadOneParameter( p);
			}
			foreach( IGroup subgroup in rootGroup.GetSubgroups())
			{
				globalRes &= LaunchUpload( subgroup);
			}
			return globalRes;
		}

		/// <summary>
		/// Returns false only when the read gives null; whether ChangeFromHexString accepted the
		/// text is checked only by a debug assertion.
		/// </summary>
		private bool UploadOneParameter( IParameter param)
		{
			bool globalRes = false;
			IAttribute mbAddressAttribute = param.GetAttribute( "mbAddress");
			string strAdd = mbAddressAttribute.AsString();
			ushort add = ushort.Parse( strAdd);

			IAttribute bindedAttribute = param.GetAttribute( "Value");
			Debug.Assert( bindedAttribute != null);
			IDataType dataType = bindedAttribute.DataType;

			ushort regNbr = 1;
			// Exact-type check: Int32Type and UInt32Type values span 2 registers and every other
			// type spans 1, including types derived from these two.
			if( dataType.GetType() == typeof(UInt32Type)
				|| dataType.GetType() == typeof(Int32Type))
			{
				regNbr = 2;
			}
			// transferConfiguration is non-null here because the ReadTransferConfig call in
			// DoExecute assigns it in both branches on the first call.
			string res = ReadAsHexString( protocolsManager,this.connectionId, add, regNbr,this.transferConfiguration.littleEndian,transferConfiguration.blockSize);
			if( res != null)
			{
				globalRes = true;
				// "0000012C" becomes "12c", and "0000" trims to empty and is then replaced by "0".
				res = res.TrimStart( new char[] { '0'}).ToLower();
				if( res == string.Empty)
				{
					res = "0";
				}
				bool change = bindedAttribute.ChangeFromHexString( deviceToUpload, res);
				Debug.Assert( change);
			}
			return globalRes;
		}
	}
}
