/*
 * A service that returns the text of protocols/ModbusTCPChannels.xml, resolved against the
 * kernel's binary folder, as its single result. When the file does not exist, that result element
 * is null.
 */
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using System.IO;
using System.Diagnostics;
using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.SysDev.System
{
	/// <summary>
	/// Returns the content of the Modbus TCP channels file.
	/// </summary>
	public class GetModbusTCPChannels : SynchronousService
	{
		private readonly SystemDeviceBrick systemDevice;

		const string SERVICE_ID			= "GetModbusTCPChannels";

		/// <summary>
		/// Constructor
		/// </summary>
		public GetModbusTCPChannels(IServiceOwner serviceOwner) :
			base("GetModbusTCPChannels", serviceOwner)
		{
			// A cast, so an owner of any other type throws InvalidCastException here.
			this.systemDevice	= (SystemDeviceBrick)serviceOwner;
		}

		protected override object[] DoExecute(params object[] arguments)
		{
			object[] Results = new object[1];
			// The kernel turns the relative path into an absolute one under its binary folder.
			string ExePath = ((ArchitectureElement)systemDevice).Kernel.GetFullAbsoluteBinPath("./protocols/ModbusTCPChannels.xml");
			string CPPFileContent = null;
			Debug.WriteLine("RJB::GetModbusTCPChannels()::FilePath=" + ExePath);

			// Only the file's existence is checked; a failed read throws to the caller.
			if (File.Exists(ExePath))
				CPPFileContent = File.ReadAllText(ExePath);
			Results[0] = CPPFileContent;

			return Results;

		}
	}
}
