/*
 * Writes one parameter's Value to the device, opening a Modbus connection for that single call and
 * closing it afterwards. Only parameters listed directly in a model's "ModbusSL_DownloadDevice"
 * group are written, and its subgroups are not indexed. DoExecute returns a one-element array that
 * is false when the parameter is unlisted, the connection fails or the write fails.
 */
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

namespace DefaultServicesModbus.Connect
{
	[DefaultService(true)]
	public class WriteParamInDevice : CommonSyncMBService
	{
		private const string SERVICE_ID = "WriteSynchronizedParameter";
		private IDeviceBrick device;
		private IProtocolsManagerPort protocolManager;
		private const int TIME_OUT = 30000;
		private Dictionary<string, IParameter> toUploadDownload;
		private string connectionId;

		#region Protocols ids
		private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
		#endregion Protocols ids

		public WriteParamInDevice( IDeviceBrick serviceOwner)
			: base( SERVICE_ID, serviceOwner)
		{
			toUploadDownload = new Dictionary<string, IParameter>();
			device = serviceOwner;
			IList<IModel> models = device.ParametersManager.GetModels();
			IGroup references;
			foreach( IModel model in models)
			{
				references = model.GetGroup( "ModbusSL_DownloadDevice");
				if( references != null)
				{
					foreach( IParameter p in references.GetParameters())
					{
						// Dictionary.Add throws ArgumentException if two models list parameters
						// with the same Id, so construction fails.
						toUploadDownload.Add( p.Id, p);
					}
				}
			}
			protocolManager = device.ProtocolsManager;
		}
		protected override object[] DoExecute( params object[] arguments)
		{
			Debug.Assert( arguments.Length == 1);
			// The single argument must be an IParameter, and its "mbAddress" must parse as a
			// ushort or Parse throws.
			IParameter paramToWrite = (IParameter)arguments[ 0];
			bool globalRes = false;
			// Loaded before the write so WriteOneAttribute uses the file's settings rather than
			// its built-in defaults.
			this.ReadTransferConfig( kernel);
			if( toUploadDownload.ContainsKey( paramToWrite.Id))
			{
				Connect();
				if( connectionId != null)
				{
					IAttribute mbAddressAttribute = paramToWrite.GetAttribute( "mbAddress");
					string strAdd = mbAddressAttribute.AsString();
					ushort add = ushort.Parse( strAdd);

					IAttribute toWriteInDevice = paramToWrite.GetAttribute( "Value");
					globalRes = WriteOneAttribute( protocolManager, toWriteInDevice, add, this.connectionId);
					Disconnect();
				}
			}
			return new object[] { globalRes};
		}

		/// <summary>
		/// Uses the user's address under this protocol id and 0xF8 otherwise; a null or empty reply
		/// leaves connectionId null, which DoExecute treats as no connection.
		/// </summary>
		private void Connect()
		{
			object[] connectionRes = null;
			string workingPhysicalProtocol = protocolManager.GetWorkingPhysicalProtocol();
			if( workingPhysicalProtocol == MODBUS_SL_ID)
			{
				object[] connectionInfo;
				connectionInfo = protocolManager.GetUserConnectionInfoAsObjects();
				connectionRes = protocolManager.Connect( (byte)connectionInfo[ 0], TIME_OUT);
			}
			else
			{
				connectionRes = protocolManager.Connect( (byte)0xF8,TIME_OUT); //248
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
		/// The reply checks are debug assertions only; connectionId is cleared whatever the reply.
		/// </summary>
		private void Disconnect()
		{
			object[] discoRes;
			discoRes = protocolManager.Disconnect( connectionId, TIME_OUT);
			System.Diagnostics.Debug.Assert( discoRes.Length == 1);
			System.Diagnostics.Debug.Assert( (string)discoRes[ 0] == connectionId);
			connectionId = null;
		}
	}
}
