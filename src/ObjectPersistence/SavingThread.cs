using System.Threading;

namespace ObjectPersistence
{
	/// <summary>
	/// A simple wrapper around the saving process that launches a thread to save in the background
	/// </summary>
	class SavingThread
	{
		public string PathToFile;
		public CYVERAGameState GameState;
		private Thread saving;

		public SavingThread(string pathToFile, CYVERAGameState gameState)
		{
			PathToFile = pathToFile;
			GameState = gameState;  
		}

		/// <summary>
		/// Saves run one at a time; a failed save is logged, as the engine does for a worker thread.
		/// </summary>
		internal static readonly object FileLock = new object();

		public void Save()
		{
			saving = new Thread(new ThreadStart(DoSave));
			saving.Start();
		}

        void DoSave()
		{
			lock (FileLock)
			{
				try { GameState.SaveToFile(PathToFile); }
				catch (System.Exception e) { UnityEngine.Debug.LogError(e.ToString()); }
			}
		}
	}
}
