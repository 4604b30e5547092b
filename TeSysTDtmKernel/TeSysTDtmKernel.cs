using System;
using System.Runtime.InteropServices;

namespace TeSysTDtm.Kernel
{
  /// <summary>
  /// The TeSysT DTM's ActiveX, which shows its screens in the frame.
  /// </summary>
  [ComVisible(true)]
  [ProgId("TeSysT.ActiveX")]
  [ClassInterface(ClassInterfaceType.AutoDispatch)]
  [Guid("D3E08143-B9D4-4AE6-84F8-4CF2B0AEDB4A")]
  public class TeSysTHMIActiveX : TechnologicalKernel.Functions.HMIActiveX
  {
  }

  /// <summary>
  /// The TeSysT DTM: its architecture runs under the domain and application id "TeSysT".
  /// </summary>
  [ComVisible(true)]
  [ProgId("TeSysT")]
  [Guid("944E4DFF-E3CC-4F95-8356-85610CB309C1")]
  public class TeSysTDtmKernel : TechnologicalKernel.DtmCore.DtmWrapper
  {
    private const string TESYST_ACTIVEX = "TeSysT.ActiveX";
    private const string STR_TESYST = "TeSysT";

    /// <summary>
    /// The GUID is the ActiveX's own, given by the ActiveX.
    /// </summary>
    public override string GetActiveXGuid()
    {
      throw new Exception(TeSysTResources.Properties.Resources.ResourceManager.GetString("INVALID_METHOD", System.Threading.Thread.CurrentThread.CurrentUICulture));
    }

    public override string GetActiveXProgId()
    {
      return TESYST_ACTIVEX;
    }

    protected override string GetAppId()
    {
      return STR_TESYST;
    }

    protected override object[] GetArchiveList()
    {
      return new object[] {true, "data.zip"};
    }
  }
}
