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
		/// Blocks until the new thread reports alive, so Save returns only after saving has
		/// started, not finished.
		/// </summary>
		public void Save()
		{
			saving = new Thread(new ThreadStart(DoSave));
			saving.Start();
			while (!saving.IsAlive) ;
		}

        void DoSave()
		{
			GameState.SaveToFile(PathToFile);
		}
	}
}
