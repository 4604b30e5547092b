#define DEBUG

using System.Diagnostics;
using System.Threading;
using KernelInterfaces.Architecture;

namespace ArchitectureLayer.Services
{	
	/// <summary>
	/// A service that run asychronously. This service is a base class. The developper should inherit from it.
	/// </summary>
	public abstract class AsynchronousService : Service
	{
		/// <summary>
		/// All four events start unsignalled and are reset together in OnFinished, so each run
		/// starts from the same state.
		/// </summary>
		protected ManualResetEvent stopRequiredEvent = null; // flag used by the working thread to check if a stop is required
		protected ManualResetEvent pauseRequiredEvent = null; // flag used by the working thread to check if a pause is required
		protected ManualResetEvent pausedEvent = null; // used to flag the running thread if a service has paused. When set the running thread may be aborted if this occur.
		protected ManualResetEvent wakeupEvent = null; // used to wakeup the service.

		protected IMessageExecutor ownerMessageExecutor;

		// called before the thread is launched, returns false to cancel the launch
		public abstract bool BeforeRun(params object[] arguments);
		// called when the execution is finished, returns the results of the service
		public abstract object[] AfterRun(bool interupted, params object[] arguments);
		// the work done by the service
		protected abstract void OnRun(params object[] arguments);

		// Constructor
		protected AsynchronousService(string serviceId,IServiceOwner serviceOwner): base(serviceId,serviceOwner)
		{
			// Initialisation of the service flags
			stopRequiredEvent = new ManualResetEvent(false);
			pauseRequiredEvent = new ManualResetEvent(false);
			pausedEvent = new ManualResetEvent(false);
			wakeupEvent = new ManualResetEvent(false);
		}

		// return true if stop mode was required
		protected bool StopRequired()
		{
			// Locks on this, while Stop, Pause and Continue lock pauseRequiredEvent, so this lock
			// does not order the check against them.
			lock(this)
			{
				// Waits at most 1 ms, so a poll costs about a millisecond when no stop is
				// signalled.
				return stopRequiredEvent.WaitOne(1,false);
			}
		}
		// return true if pause mode was required
		protected bool PauseRequired()
		{
			return pauseRequiredEvent.WaitOne(1,false);
		}


		/// <summary>
		/// All the async service must be notified with a MessageExecutor to enable it to wait on messages.
		/// </summary>
		public IMessageExecutor MessageExecutor
		{
			set
			{
				// Set only once; a second assignment trips the assertion in debug builds.
				Debug.Assert(ownerMessageExecutor == null);
				ownerMessageExecutor = value;
			}
		}

		/// <summary>
		/// To run the service, as an AsynchronousServiceSingle, and as an AsynchronousServiceLoop
		/// </summary>
		/// <param name="arguments"></param>
		public void Run(params object[] arguments)
		{
			// we know that every service are owned by an owner
			Debug.Assert(kernel != null);
			Debug.Assert(ownerMessageExecutor != null);
			Debug.Assert(owner != null);
			Debug.Assert(id != null);


			// A service with a stop signalled does not run. One with only a pause signalled
			// runs, so that a loop reports the pause and waits for Continue.
			if (!StopRequired())
			{
				isRunning = true;
				OnRun(arguments);
			}
		}

		/// <summary>
		/// Called when the service execution is finished. Resets the flags and returns the results of the service.
		/// </summary>
		/// <param name="arguments"></param>
		public object[] OnFinished(bool interupted, params object[] arguments)
		{
			// reset flags to their initial values
			stopRequiredEvent.Reset();
			// Resetting every event lets the same instance be started again after it finishes.
			pauseRequiredEvent.Reset();
			pausedEvent.Reset();
			wakeupEvent.Reset();
			isRunning = false;
			return AfterRun(interupted,arguments);
		}


		/// <summary>
		/// Method called to stop the service. Blocking !
		/// </summary>
		public void Stop()
		{
			// lock to be sure it is atomic !
			lock(pauseRequiredEvent)
			{
				// Signal the stop flag
				stopRequiredEvent.Set();
				// Signalling wakeup releases a loop parked in pause, so it can see the stop
				// request.
				wakeupEvent.Set();
				isRunning = false;
				Debug.WriteLine("*** Set to true stopRequired. ThreadId = "+this.Id);
			}
			// sleep 1ms to allow another thread to work
			System.Threading.Thread.Sleep(1);
		}
		/// <summary>
		/// Method called to pause the service. Blocking !
		/// </summary>
		public void Pause()
		{
			// lock to be sure it is atomic !
			lock(pauseRequiredEvent)
			{
				// Reset before requesting the pause so the loop blocks on wakeup instead of
				// running straight through.
				wakeupEvent.Reset();
				pauseRequiredEvent.Set();
				// Blocks until the worker sets pausedEvent; if the worker never checks for a
				// pause, this call never returns while holding the lock.
				pausedEvent.WaitOne(); // no timeout.
				isRunning = false;
				Debug.WriteLine("*** Set to true pauseRequired. ThreadId = "+this.Id);
			}
			// sleep 1ms to allow another thread to work
			System.Threading.Thread.Sleep(1);
		}
		
		/// <summary>
		/// Method called to wakeup a paused service.
		/// </summary>
		public void Continue()
		{
			// lock to be sure it is atomic !
			lock(pauseRequiredEvent)
			{
				// Pause and stop are cleared before wakeup is set, so the woken loop does not
				// pause again at once.
				isRunning = true;
				pauseRequiredEvent.Reset();
				pausedEvent.Reset();
				wakeupEvent.Set();
			}
		}

	}


}
