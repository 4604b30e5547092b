//-------------------------------------------------------------------------------------
// File   : AsynchronousServiceThread.cs                                
// Date   : 08/08/2003                                                 
// 
// Contents : Handle one thread.
// Note : It is strongly advised to relaunch the platform before modifying this code
//-------------------------------------------------------------------------------------

using System;
using System.Diagnostics;
using System.Threading;
using System.Globalization;
using KernelInterfaces.Architecture;

namespace ArchitectureLayer.Services
{
	/// <summary>
	/// Object created afeter the service launching.
	/// Takes in charge the service call
	/// </summary>
	internal class AsynchronousServiceThread
	{
		#region DelegateDefinition
		/// <summary>
		/// Delegates used to run Stop, Pause and Continue on another thread and signal the given
		/// event when done.
		/// </summary>
		private delegate void AsyncStopCaller(ManualResetEvent evtStopped);
		private delegate void AsyncPauseCaller(ManualResetEvent evtPaused);
		private delegate void AsyncContinueCaller(ManualResetEvent evtContinue);
		#endregion
		
		#region private_attributes
		private readonly IAsynchronousServiceLauncher launcher;
		
		private readonly AsynchronousService service;
		private readonly IThreadListener threadListener;
		private Thread serviceThread;
		private readonly ArchitectureLayer.Architecture.IKernel kernel;
		private volatile bool interrupted;
		private object[] arguments;
		private readonly EventWaitHandle finished;
		
		#endregion // private_attributes

		#region public_properties

		/// <summary>
		/// Return true if the AsynchronousService has requested that its thread pause.
		/// </summary>
		public bool Paused
		{
			get
			{
				return servicePaused;
			}
		}
		#endregion
		private bool servicePaused = false;
		
		/// <summary>
		/// Milliseconds to join the thread after aborting it, 20 seconds.
		/// </summary>
		private const int TIMEOUT_BEFORE_CANCEL = 20000;
		private bool serviceFinished;

		#region Constructor
		public AsynchronousServiceThread(IAsynchronousServiceLauncher serviceLauncher, AsynchronousService serviceToRun, IThreadListener serviceThreadListener, ArchitectureLayer.Architecture.IKernel kernel)
		{
			launcher = serviceLauncher;
			service = serviceToRun;
			threadListener = serviceThreadListener;
			this.kernel = kernel;
			serviceFinished = false;
			// Manual reset so it stays signalled after finishing and every later wait returns at
			// once.
			finished = new EventWaitHandle(false, EventResetMode.ManualReset);
		}
		#endregion
		
		public string ServiceId
		{
			get
			{
				string serviceId = string.Empty;
				if(service != null)
				{
					// Read before the service is stopped, since the id may be cleared afterwards.
					serviceId = service.Id; // store the ServiceId because this attribute will be set to null when service stops
				}
				return serviceId;
			}
		}

		#region private_methods
		
		/// <summary>
		/// Marks completion under the lock before notifying, so Stop can see serviceFinished and
		/// stop waiting.
		/// </summary>
		private void Finished(bool isAbort)
		{
			lock(this)
			{
				if(serviceFinished)
				{
					return;
				}
				finished.Set();
				serviceFinished = true;
			}

			// Resets the service flags and gets its results before the listener and the launcher
			// are told.
			object[] serviceResults = service.OnFinished(interrupted,arguments);
			threadListener.NotifyAsynchronousServiceExecutionFinished(service.Id,service.Owner);
			launcher.NotifyAsynchronousServiceExecutionFinished(service.Id,service.Owner,serviceResults);
		}
		/// <summary>
		/// To launch the service thread
		/// </summary>
		private void StartInNewThread()
		{
			try
			{
				service.Run(arguments);
			}
			catch(ThreadInterruptedException)
			{
				// Interrupt sets interrupted, so the finally block skips Finished and no
				// notification is sent.
				interrupted = true;
				finished.Set();
			}
			catch(ThreadAbortException)
			{
				interrupted = true;
				// Finishes here because the finally skips it once interrupted is set; ResetAbort
				// then ends the abort so the thread exits normally.
				Finished(true);
				Thread.ResetAbort();
			}
			catch(Exception ex)
			{
				// Any other failure ends the run as interrupted too, so a Stop waiting for it returns.
				interrupted = true; // if not interupted ugly error message will raise on debug window.
				string messageToShow = GetExceptionMessage(ex);
				Debug.Fail(messageToShow);
				Finished(true);
			}
			finally
			{
				if(!interrupted)
				{
					Finished(false);
				}
			}
		}

		/// <summary>
		/// Inner exceptions come first; each level adds a line break, the message and the stack
		/// trace.
		/// </summary>
		private string GetExceptionMessage(Exception exception)
		{
			string result = string.Empty;
			if(exception != null)
			{
				if(exception.InnerException != null)
				{
					result += GetExceptionMessage(exception.InnerException);
				}
				result += Environment.NewLine + exception.Message + Environment.NewLine + exception.StackTrace;
			}

			return result;
		}

		#endregion // private_methods

		#region public_methods

		/// <summary>
		/// Method called to launch the service thread
		/// </summary>
		/// <param name="cultureInfo"></param>
		/// <param name="serviceArguments"></param>
		public bool Start(CultureInfo cultureInfo, params object[] serviceArguments)
		{
			arguments = serviceArguments;

			// A false return cancels the launch, and no thread is created.
			bool retVal = service.BeforeRun(arguments);
			if(retVal)
			{
				serviceThread = new Thread(new ThreadStart(StartInNewThread));
				serviceThread.Name = service.Id;
				// Lowest priority and background, so the thread does not keep the process alive
				// when the main thread ends.
				serviceThread.Priority = ThreadPriority.Lowest;
				serviceThread.IsBackground=true; // end the thread when the main thread is ending
				// Must run before Start, since ChangeUICulture does nothing until serviceThread is
				// assigned.
				ChangeUICulture(cultureInfo); // to allow the translation of the messages. CurrentThread is culture dependant
				serviceThread.Start();
			}
			return retVal;
		}


		public void Stop()
		{
			bool abortFailed = false;
			bool finishedEventSet;
			lock(this)
			{
				// no thread to stop : anomaly
				if(serviceThread == null)
				{
					return;
				}
				// can not stop itself
				if(serviceThread.ManagedThreadId == Thread.CurrentThread.ManagedThreadId)
				{
					Finished(false);
					return;
				}
				// if already finished not to stop
				if (!serviceFinished) service.Stop();
			}
			// WaitOne with no timeout only returns true, so the abort branch below is not reached.
			finishedEventSet = finished.WaitOne();//Wait for event to be signaled
			if (!finishedEventSet)
			{
				Debug.WriteLine("Aborting " + service.Id);
				try
				{
					serviceThread.Abort();
					serviceThread.Abort(); // to break Exception handling though operator..like Control.Invoke
					abortFailed =  serviceThread.Join(TIMEOUT_BEFORE_CANCEL);
				}
				catch (ThreadStateException) 
				{
					abortFailed = true;
				}
				catch (Exception ex)
				{
					Debug.WriteLine("AsynchronousServiceThread Stop Failed :  " + GetExceptionMessage(ex));
				}
				finally
				{
					if(!abortFailed)
					{
						throw new Exception("The service from thread : '" + serviceThread.Name + "' did not finished.");
					}
				}
			}
			arguments = null;
		}

		/// <summary>
		/// Returns at once; evtStopped is set when the stop completes or fails.
		/// </summary>
		public void Stop(ManualResetEvent evtStopped)
		{
			AsyncStopCaller caller = new AsyncStopCaller(AsyncStop);
			caller.BeginInvoke(evtStopped, null, null);
		}

		public void Pause()
		{
			lock(this)
			{
				// no thread to stop : anomaly
				if(serviceThread == null)
				{
					return;
				}
				// if servicePaused already true - to avoid recursive calls
				if(!servicePaused)
				{
					// Only a running service is paused, because Pause blocks until the worker
					// reports it is paused.
					if (service.IsRunning)
					{
						service.Pause();
						servicePaused = true;
					}
				}
			}
			arguments = null;
		}

		public void Continue()
		{
			service.Continue();
			servicePaused = false;
		}

		/// <summary>
		/// Returns at once; evtContinue is set when Continue completes or fails.
		/// </summary>
		public void Continue(ManualResetEvent evtContinue)
		{
			AsyncContinueCaller caller = new AsyncContinueCaller(AsyncContinue);
			caller.BeginInvoke(evtContinue, null, null);
		}

		/// <summary>
		/// Returns at once; evtPaused is set when the pause completes or fails.
		/// </summary>
		public void Pause(ManualResetEvent evtPaused)
		{
			AsyncPauseCaller caller = new AsyncPauseCaller(AsyncPause);
			caller.BeginInvoke(evtPaused, null, null);
		}

		public void ChangeUICulture(CultureInfo newCulture)
		{
			// each asyncrhone service keeps the same ICulture that the main thread 
			if(serviceThread != null)
			{
				serviceThread.CurrentUICulture = newCulture;
			}
		}
		#endregion // public_methods

		#region asynchrone_methods
		
		private void AsyncStop(ManualResetEvent evtStopped)
		{
			try
			{
				Stop();
			}
			catch(Exception ex)
			{
				Debug.WriteLine("AsynchronousServiceThread Service Stopp Failed! : " + service.Id + " " + GetExceptionMessage(ex));
			}
			finally
			{
				// Set in finally so a caller waiting on the event is released even when the stop
				// throws.
				evtStopped.Set();
				Debug.WriteLine("AsynchronousServiceThread Service stopped :" + service.Id);
			}
		}

		private void AsyncPause(ManualResetEvent evtPaused)
		{
			try
			{
				Pause();
			}
			catch(Exception ex)
			{
				Debug.WriteLine("AsynchronousServiceThread Service evtPaused Failed! : " + service.Id + " " + GetExceptionMessage(ex));
			}
			finally
			{
				evtPaused.Set();
				Debug.WriteLine("AsynchronousServiceThread Service evtPaused :" + service.Id);
			}
		}

		private void AsyncContinue(ManualResetEvent evtContinue)
		{
			try
			{
				Continue();
			}
			catch(Exception ex)
			{
				Debug.WriteLine("AsynchronousServiceThread Service Continue Failed! : " + service.Id + " " + GetExceptionMessage(ex));
			}
			finally
			{
				evtContinue.Set();
				Debug.WriteLine("AsynchronousServiceThread Service evtContinue :" + service.Id);
			}
		}

		#endregion // asynchrone_methods
	}
}
