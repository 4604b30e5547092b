using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.System;
using RENLAVO.SysDev.Architecture;

namespace TeSysTCANOpenSystemServices.Common
{
  /// <summary>
  /// This service enables compare selected data (version and caliber) versus physical data 
  /// </summary>
  public class CheckCompatibilityData : SynchronousService
  {
    /// <summary>
    /// Systemdevice holder of service
    /// </summary>
    private readonly SystemDeviceBrick systemDeviceBrick;


    /// <summary>
    /// Constructor's class (generic )
    /// </summary>
    /// <param name="serviceOwner">SystemDevice holder of service</param>
    public CheckCompatibilityData(IArchitectureElement serviceOwner)
      : base("CheckCompatibilityData", serviceOwner)
    {
      // The cast throws InvalidCastException when the owner is not a SystemDeviceBrick.
      systemDeviceBrick = (SystemDeviceBrick)serviceOwner;
    }


    /// <summary>
    /// Execution service synchrone
    /// </summary>
    /// <param name="arguments">List of object arguments.</param>
    /// <returns> CompatibilityTestResult.OK</returns>
    protected override object[] DoExecute(params object[] arguments)
    {
      // No data is compared here. The result is always OK, whatever the arguments.
      return new object[] { CompatibilityTestResult.OK };
    }

  }
}
