using UnityEngine;
using System.Collections.Generic;

namespace ThreadManagement
{
	public class ThreadManager : MonoBehaviour
	{
		/* Instance variables */
		static ThreadManager _instance = null;

		/* Vars */

		// List of threads currently running
		private List<ManagedThread> _threads = new List<ManagedThread>();
		/* Functions */

		// Register our singleton on initialization
		void Awake()
		{
			_instance = this;
		}

		// Finish things that need to be run on the render thread
		void Update()
		{
			ManagedThread thread = null;
			bool threadsLeft = _threads.Count > 0;
			int i = 0;

			while (threadsLeft) {
				thread = _threads[i];
				if (thread.Status == ThreadStatus.Finished) 
				{
					thread.OnFinish ();

					_threads.Remove (thread);
					i--;
				}
				i++;
				threadsLeft = i < _threads.Count;
			}
		}

		public static ThreadManager Instance
		{
			get {
				return _instance;
			}
		}

		// Create a managed thread to run
		public ManagedThread CreateThread(ThreadedAction action)
		{
			ManagedThread thread = new ManagedThread (action);

			_threads.Add (thread);

			return thread;
		}

		// Overloaded to allow coroutines to be threaded
		public ManagedThread CreateThreadedCoroutine(CoroutineToThread action)
		{
			ManagedThread thread = new ManagedThread (action);

			_threads.Add (thread);

			return thread;
		}
	}
}
