using UnityEngine;
using System.Collections;
using System.Threading;
using System.Collections.Generic;

namespace ThreadManagement
{
	// Delegate for Finish
	public delegate void OnThreadFinished();

	public class ManagedThread 
	{
		// Threaded action to run
		private ThreadedAction _action;

		// Corresponding thread object
		private Thread _thread;

		// Current state of this worker
		private ThreadStatus _status;

		// Coroutine to run on the thread, if any
		private CoroutineToThread _coroutine;

		public ManagedThread(ThreadedAction action)
		{
			_action = action;
			_status = ThreadStatus.Ready;
		}

		public ManagedThread(CoroutineToThread coroutine)
		{
			_coroutine = coroutine;
			_action = runCoroutine;
			_status = ThreadStatus.Ready;
		}

		// Step through the coroutine until it is done
		private void runCoroutine()
		{
			IEnumerator enumerator = _coroutine();
			while (enumerator.MoveNext())
			{
			}
		}

		// Wrap an action in another action to handle a final status update
		private void wrappedAction()
		{
			// A failure is logged, as the engine does, and the worker still reports finished.
			try { _action(); }
			catch (System.Exception e) { Debug.LogError(e.ToString()); }

			_status = ThreadStatus.Finished;
		}

		public void Start()
		{
			if (_status == ThreadStatus.Ready)
			{
				_status = ThreadStatus.Running;

				// Kick it off
				_thread = new Thread (wrappedAction);
				// Background so an unfinished worker does not keep the process alive on exit.
				_thread.IsBackground = true;
				_thread.Start ();
			}
		}

		public ThreadStatus Status
		{
			get {
				return _status;
			}
		}

		public event OnThreadFinished OnThreadFinished;

		// Clean up the thread object
		public void OnFinish()
		{
			_thread = null;

			if (OnThreadFinished != null) {
				OnThreadFinished();
				OnThreadFinished = null;
			}
		}

		/// <summary>
		/// Intended for a Unity coroutine; it polls once per frame and starts the thread if it was
		/// never started.
		/// </summary>
		public IEnumerator WaitUntilDone()
		{
			if (_status == ThreadStatus.Ready)
			{
				Start ();
			}

			while(_status == ThreadStatus.Running)
			{
				yield return null;
			}
		}

		public void Join()
		{
			if (_status == ThreadStatus.Running) {
				_thread.Join ();
			}
		}

	}

}
