using System.Diagnostics;
using KernelInterfaces.Architecture;

namespace ArchitectureLayer.Services
{
	/// <summary>
	/// A service that runs asynchronously in automatic and untill stop request.
	/// This abstract class will have to be inherited by the classes needing to be launched as an async service - running in automatic to execute a step repeatedly -. 
	/// </summary>
	public abstract class AsynchronousServiceLoop : AsynchronousService
	{
		private int waitTime;

		//this method must be override with the loop steps
		protected abstract void DoOneStep();
		
		//constructor
		// Every services needs to have a name and be owned by an owner
		public AsynchronousServiceLoop(string serviceId,IServiceOwner serviceOwner): base(serviceId,serviceOwner)
		{
			// Default pause of 100 ms between steps, which is also how long a stop request may
			// take to be seen.
			waitTime = 100; // waits 100ms between every steps
		}

		/// <summary>
		/// To run the service loop. Should not be override.
		/// </summary>
		/// <param name="arguments"></param>
		protected sealed override void OnRun(params object[] arguments)
		{
			// Each pass runs one step or parks while paused, then waits up to waitTime for a stop.
			bool isStopRequired = false;
			
			// loop untill stop is required
			while (!isStopRequired)
			{
				// check if pause was required
				if (PauseRequired())
				{
					pausedEvent.Set();
					// Continue or Stop sets this event; it is never timed out, so a paused loop
					// waits indefinitely.
					wakeupEvent.WaitOne(); // waiting that the object is waked up - No timeout
				}
				else
				{
					DoOneStep();
				}

				// lock to be sure it is atomic !
				lock(stopRequiredEvent)
				{
					// Doubles as the delay between steps: it returns early as soon as a stop is
					// signalled.
					isStopRequired = stopRequiredEvent.WaitOne(waitTime,false);
				}
				Debug.WriteLineIf(isStopRequired,"Stopping service detected : "+id);
			}
		}
		
		/// <summary>
		/// Shares the stopRequiredEvent lock with the wait, so a new time applies from the next
		/// pass.
		/// </summary>
		public void ChangeWaitTime(int timeBetweenSteps)
		{
			// lock to be sure it is atomic !
			lock(stopRequiredEvent)
			{
				waitTime = timeBetweenSteps;
			}
		}




		public int WaitTime
		{
			get
			{
				return waitTime;
			}
		}
		

	}
}
