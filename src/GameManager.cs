/*
 * Handles the pitching screen's buttons and cameras: choosing a pitch type enables one of two
 * Pitch components, and NextCamera cycles the camera objects. strikeCount and done are static so
 * PitchingBall can change them directly, raising the count on good pitches and setting done on bad
 * ones.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
		
		public GameObject m_FastBall;
		public GameObject m_Curveball;
		
		public GameObject[] _cameras;
		
		public int current = 0; 
		
		public UILabel strikes;
		
		public static int strikeCount = 3;
		
		public static bool done = true;
		
		// Use this for initialization
		void Start () {
			NextCamera(); 	
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}
		
		#region onClick
		
		public void OnBackButtonClicked()
		{
			Application.LoadLevel("MicroGames");	
		}
		
		public void SelectPitchType(string pitchType)
		{

			// Both starting values force a new round on the first selection, and later a round
			// restarts after three strikes or a bad pitch.
			if(strikeCount==3)
			{
				done=false;
				strikeCount = 0;
			}
			

			if(done)
			{
				done=false;
				strikeCount=0;
			}
			
			strikes.text = "Strikes: "+strikeCount;
			
			 
			if(pitchType == "FastBall")
			{
				m_FastBall.GetComponent<Pitch>().SetEnabled(true);
				m_Curveball.GetComponent<Pitch>().SetEnabled(false);
			}
			else if(pitchType == "CurveBall")
			{
				m_FastBall.GetComponent<Pitch>().SetEnabled(false);
				m_Curveball.GetComponent<Pitch>().SetEnabled(true);
			}
			
		}
		
		#endregion
		
		/// <summary>
		/// Wraps to index 0 after the last camera; since Start calls this with current at 0, the
		/// second camera is shown first.
		/// </summary>
		public void NextCamera() 
		{         
			// turn off current camera 
			NGUITools.SetActive(_cameras[current], false); 
			// switch cameras 
			if (current + 1 < _cameras.Length) 
			{ 
				current++;
			} 
			else 
			{ 
				current = 0;
			} 
			// turn new camera on 
			NGUITools.SetActive(_cameras[current], true); 


		}
}
