/*
 * Entry for one multiplayer series that shows the opponent and the result. On Play it sets up a
 * match simulation for that series and opens it.
 */
using UnityEngine;
using ObjectPersistence;

namespace CYVERA.Network
{
    public class SeriesItem : MonoBehaviour
    {
        public UILabel opponentName;
        public UILabel resultLabel;
        public UITablePositioned gameTable;

        public Series Series { get; set; }

        public string OpponentName
        {
            set { this.opponentName.text = value; }
            get { return this.opponentName.text; }
        }
        public string Result
        {
            set { this.resultLabel.text = value; }
            get { return this.resultLabel.text; }
        }


        /// <summary>
        /// The series ID and the multiplayer flag go onto the blackboard before the simulator
        /// prefab is instantiated. The match is set up before the match screen is shown.
        /// </summary>
        public void OnPlayClicked()
        {
            MultiplayerBlackboard.SeriesID = this.Series.ID;
            MultiplayerBlackboard.IsMultiplayerMode = true;

            GameObject matchSimGameObject = Instantiate(Resources.Load("MatchSimulator")) as GameObject;
            MatchSimulation simRunner = matchSimGameObject.GetComponentInChildren<MatchSimulation>();
            simRunner.IsMultiplayerMatchSim = true;

            // Takes the first team returned for each name, so an empty result would throw here.
            ITeam newYorkYankees = simRunner.SimManager.DataManager.TeamDataStore.GetTeamsByName("Yankees")[0];
            ITeam torontoBlueJays = simRunner.SimManager.DataManager.TeamDataStore.GetTeamsByName("Blue Jays")[0];

            // The game is created between the two looked-up teams on a fixed date.
            BallGameDate date = new BallGameDate(29, 6, 2013);
            ObjectPersistence.IBallGame game = simRunner.SimManager.DataManager.BallGameDataStore.CreateBallGame(date, newYorkYankees, torontoBlueJays);
            simRunner.SetupMatch(game);

            ScreenManager.ShowScreen("MatchScreen");
        }
    }
}
