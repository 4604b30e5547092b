using System.Diagnostics;

using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Valorizations.Configurations;

namespace RENLAVO.SysDev.System
{
  /// <summary>
  /// <para>Service is used to check PS physical drive name during download (to be replaced by PS derivated service).</para>
  /// </summary>
  [DefaultServiceAttribute(true)]
  public class SystemCheckForDrivePresenceService : CheckForDrivePresenceService
  {

    /// <summary>
    /// Check interval
    /// </summary>
    private const int _CHECK_INTERVAL = 1000;

    private readonly Architecture.DeviceBrick deviceBrick;

    /// <summary>
    /// SystemCheckForDrivePresence constructor
    /// </summary>
    /// <param name="serviceOwner">Owner of the created service</param>
    public SystemCheckForDrivePresenceService(IServiceOwner serviceOwner) : base(serviceOwner)
    {
      // Hard cast: an owner that is not a DeviceBrick throws InvalidCastException at construction.
      deviceBrick = (Architecture.DeviceBrick)serviceOwner;
    }

    /// <see cref="CheckForDrivePresence::GetCheckInterval()"/>
    public override int GetCheckInterval()
    {
      // In milliseconds; the presence check runs once per second.
      return _CHECK_INTERVAL;
    }

    /// <see cref="CheckForDrivePresence::GetDriveIdentifier()"/>
    public override string GetDriveIdentifier()
    {
      Debug.WriteLine("+++ SystemCheckForDrivePresence : Default service TO BE OVERRIDEN !");

      // Returns the configured device id rather than a value read from the drive, so the
      // comparison in DoOneStep always matches unless a derived class overrides this.
      return deviceBrick.DeviceId;
    }
  }
}
