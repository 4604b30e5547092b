using System;
using System.Runtime.InteropServices;

namespace TeSysUDtm.Kernel
{
  /// <summary>
  /// Structure de la classe ActiveX représentant le composant IHM.
  /// </summary>
  [ComVisible(true)]
  [ProgId("TeSysU.ActiveX")]
  [ClassInterface(ClassInterfaceType.AutoDispatch)]
  [Guid("F353CCBE-5CDE-43fe-8E33-562773663F05")]
  public class TeSysUHMIActiveX : TechnologicalKernel.Functions.HMIActiveX
  {
  }
  
  /// <summary>
  /// Structure de la classe Dtm DCT.
  /// </summary>
  [ComVisible(true)]
  [ProgId("TeSysU")]
  [Guid("5F518016-5148-4584-B22D-A6A1285345ED")]
  public class TeSysUDtmKernel : TechnologicalKernel.DtmCore.DtmWrapper
  {
    #region Variables

    /// <summary>
    /// ActiveXProgId.
    /// </summary>
    private const string TESYSU_ACTIVEX = "TeSysU.ActiveX";

    /// <summary>
    /// DTM Identifier.
    /// </summary>
    private const string STR_TESYSU = "TeSysU";

    private const string COMMON_FMK_ARCHIVE = "commonfmk_data.zip";
    private const string DTM_FMK_ARCHIVE = "dtmfmk_data.zip";

    #endregion

    #region Public Functions
    /// <summary>
    /// Returns Activex GUID.
    /// </summary>
    /// <returns>The ActiveX GUID.</returns>
    public override string GetActiveXGuid()
    {
      // WARNING: The GUID is returned only by the ActiveX implementing the GUID.  
      throw new Exception(TeSysUResources.Properties.Resources.ResourceManager.GetString("INVALID_METHOD", System.Threading.Thread.CurrentThread.CurrentUICulture));
    }

    /// <summary>
    /// Returns Activex ProgId.
    /// </summary>
    /// <returns>A string containing Activex ProgId.</returns>
    public override string GetActiveXProgId()
    {
      // This string must equal the ProgId attribute on TeSysUHMIActiveX ("TeSysU.ActiveX"). If
      // either one changes alone, the control can no longer be located by this ProgId.
      return TESYSU_ACTIVEX;
    }
    #endregion

    #region Private Functions

    /// <summary>
    /// Returns the application identifier.
    /// </summary>
    /// <returns>Returns application identifier.</returns>
    protected override string GetAppId()
    {
      // This identifier is the same string as this class's own ProgId attribute ("TeSysU"). Change
      // both together so the two names stay in step.
      return STR_TESYSU;
    }

    /// <summary>
    /// Returns the archive list.
    /// </summary>
    /// <returns>A flag followed by the archive name.</returns>
    protected override object[] GetArchiveList()
    {
      // The array holds a flag followed by one archive name. Only "data.zip" is listed here, so
      // any other archive to unpack must be added to this array in the same flag-then-name form.
      return new object[] {true, "data.zip"}; 
    }

    #endregion
  }
}
