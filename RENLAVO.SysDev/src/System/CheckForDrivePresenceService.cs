using System;
using System.Threading;
using System.Diagnostics;

using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Configurations;

namespace RENLAVO.SysDev.System
{
  /// <summary>
  /// <para>Service is used to check PS physical drive name during download.</para>
  /// </summary>
  public abstract class CheckForDrivePresenceService : AsynchronousServiceLoop
  {

    #region Constants

    /// <summary>
    /// Id of check for drive presence
    /// </summary>
    public const string _SERVICE_ID = "CheckForDrivePresence";

    /// <summary>
    /// The timeout value for reading of the drive indentifier.
    /// </summary>
    public const int _TIMEOUT = 5000;

    #endregion

    /// <summary>
    /// Synchronized status indicating flying mode is activated
    /// </summary>
    private const string _SYNCHRO_ON = "YES";

    /// <summary>
    /// Path of the synchronized attribute
    /// </summary>
    private const string _SYNCHRONIZED_PARAM_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

    /// <summary>
    /// Need to override GetCheckInterval().
    /// </summary>
    public abstract int GetCheckInterval();

    /// <summary>
    /// <para>Need to override GetDriveIdentifier().</para>
    /// <para>The method is blocking and we must override it to implement the return by the method the drive indentifier of the physical PS during download.</para>
    /// </summary>
    public abstract string GetDriveIdentifier();

    /// <summary>
    /// Drive identifier of the Physical PS
    /// </summary>
    protected string m_strDriveIdentifier;

    /// <summary>
    /// The struture contain flags and data
    /// </summary>
    protected readonly Architecture.SystemDeviceBrick m_systemDevice;

    /// <summary>
    /// The synchronized attribute
    /// </summary>
    private IAttribute m_synchronizedAtt;

    /// <summary>
    /// The timeout value for reading of the drive indentifier.
    /// </summary>
    protected int m_TimeOutValue = _TIMEOUT;

    /// <summary>
    /// CheckForDrivePresence constructor
    /// </summary>
    /// <param name="serviceOwner">Owner of the created service</param>
    public CheckForDrivePresenceService(IServiceOwner serviceOwner)
      : base(_SERVICE_ID, serviceOwner)
    {
      // "as" cast yields null for a foreign owner, which only fails later, in BeforeRun or
      // DoOneStep, with a NullReferenceException.
      m_systemDevice = (serviceOwner as Architecture.SystemDeviceBrick);
    }

    /// <see cref="IAsynchronousService.BeforeRun"/>
    public override bool BeforeRun(params object[] arguments)
    {
      bool bCanRun = false;

      // Must be set before the loop starts so the first wait already uses the subclass interval.
      base.ChangeWaitTime(GetCheckInterval());

      // get Driveidentifier at the beginning and save it
      m_strDriveIdentifier = GetDriveIdentifier();

      Debug.Assert(!string.IsNullOrEmpty(m_strDriveIdentifier));

      m_synchronizedAtt = m_systemDevice.extraDataParametersManager.GetAttribute(_SYNCHRONIZED_PARAM_PATH);

      Debug.Assert(m_synchronizedAtt != null);

      // The loop refuses to start without a reference identifier or without the synchronized
      // attribute, so DoOneStep can rely on both.
      bCanRun = (!string.IsNullOrEmpty(m_strDriveIdentifier)) && (m_synchronizedAtt != null);

      return bCanRun;
    }

    /// <see cref="IAsynchronousServiceLoop.AfterRun"/>
    public override object[] AfterRun(bool interupted, params object[] arguments)
    {
      return new object[] { };
    }

    /// <summary>
    /// one time procedure to run during running mode 
    /// use member variables set during BeforeRun()
    /// quick updates or decision please no heavy parsing task here
    /// base method detect disconnection
    /// </summary>
    protected override void DoOneStep()
    {
      object[] arguments = new object[] { m_systemDevice, true };

      // The drive is only checked while the synchronized state reads exactly "YES"; in any other
      // state the step does nothing.
      if (m_synchronizedAtt.AsString() == _SYNCHRO_ON)
      {
        // get DriveIdentifier of the Physical PS
        string strPhysicalDriveIdentifier = null;

        // A fresh thread is made for every step, so a hanging read cannot block the loop for
        // longer than m_TimeOutValue (5000 ms by default).
        GetDriveIdentifierThread getDID = new GetDriveIdentifierThread(this);
        getDID.Start();

        strPhysicalDriveIdentifier = getDID.WaitResult(m_TimeOutValue);

        // An empty result covers three cases: a timeout, an exception in the read, or the drive
        // returning nothing.
        if (string.IsNullOrEmpty(strPhysicalDriveIdentifier))
        {
          m_systemDevice.ProtocolManager.SetTimeoutFlag(true);
          Stop();
          return;
        }
        // identify mistaken PowerSuite during a download
        else if (strPhysicalDriveIdentifier != m_strDriveIdentifier)
        {
          // A different identifier means another drive is now attached. It is reported through the
          // same timeout flag as a lost drive, and the loop stops.
          m_systemDevice.ProtocolManager.SetTimeoutFlag(true);
          Stop();
          return;
        }
        // the other process causing the timeout error will do his job later
      }
    }

    /// <summary>
    /// This thread is used to test the presence of the drive in the antique OS
    /// </summary>
    internal class GetDriveIdentifierThread
    {
      /// <summary>
      /// Delegate to invoke get drive identifier
      /// </summary>
      private delegate string GetDriveIdentifierDelegate();

      /// <summary>
      /// The object to safe thread the test continuity
      /// </summary>
      private Thread m_thread;

      /// <summary>
      /// method to get DriveIdentifier
      /// </summary>
      private GetDriveIdentifierDelegate m_getDriveIdentifier;

      /// <summary>
      /// Drive Identifier
      /// </summary>
      public string DriveIdentifier { get; private set; }

      /// <summary>
      /// The contructor init the thread and the thread function
      /// </summary>
      /// <param name="service">The testservice</param>
      public GetDriveIdentifierThread(CheckForDrivePresenceService service)
      {
        // The thread is created without IsBackground, so a read that does not finish keeps the
        // process alive.
        m_thread = new Thread(new ThreadStart(DoGetDriveIdentifier));
        m_getDriveIdentifier = new GetDriveIdentifierDelegate(service.GetDriveIdentifier);
        DriveIdentifier = string.Empty;
      }

      /// <summary>
      /// start the init verify routine
      /// </summary>
      public void Start()
      {
        m_thread.Start();
      }

      /// <summary>
      /// get result of the thread and wait for it
      /// </summary>
      public string WaitResult(int timeOut)
      {
        // wait thread for X seconds
        if (!m_thread.Join(timeOut))
        {
          // Thread.Abort on .NET Framework raises ThreadAbortException in the worker; the catch
          // there then leaves DriveIdentifier empty.
          m_thread.Abort();
        }

        // Empty if the worker did not finish in time. The property has no locking, and it is read
        // after either Join or Abort.
        return DriveIdentifier;
      }

      /// <summary>
      /// Get drive identifier and trap outer exceptions
      /// </summary>
      public void DoGetDriveIdentifier()
      {
        try
        {
          DriveIdentifier = m_getDriveIdentifier();
        }
        catch
        {
          // Any failure, including the abort, is turned into an empty identifier, which DoOneStep
          // treats as a missing drive.
          DriveIdentifier = string.Empty;
        }
      }
    }
  }
}
