using ArchitectureLayer.Architecture;
using ArchitectureLayer.Informations;

namespace RENLAVO.SysDev.Informations
{
  /// <summary>
  /// This information indicates the authorization of partial data transfer.
  /// </summary>
  public class PartialTransferInfo : Information
  {
    /// <summary>
    /// Information Id
    /// </summary>
    private const string INFORMATION_ID = "partialTransferAllowed";

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="informationOwner">Information owner</param>
    public PartialTransferInfo(IArchitectureElement informationOwner)
      : base(INFORMATION_ID, informationOwner, InformationVisibility.Hidden)
    {
      // Every new instance starts with partial transfer forbidden until ChangeAuthorization(true)
      // is called.
      ChangeAuthorization(false);
    }

    /// <summary>
    /// Update the partial transfer allowed value
    /// </summary>
    /// <param name="newValue">New value</param>
    public void ChangeAuthorization(bool newValue)
    {
      // The value is published as its string form, "True" or "False", so readers must compare
      // against those exact strings.
      NotifyInformationChanged(newValue.ToString());
    }
  }
}
