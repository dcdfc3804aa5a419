/*
 * Row view for one finished game. Each property writes its value straight into a label and reads
 * it back from that label's text, so the labels are the only storage.
 */
using UnityEngine;

namespace CYVERA.Network
{
    public class GameItem : MonoBehaviour
    {
        public UILabel winnerLabel;
        public UILabel scoreLabel;
        public UILabel gameNumberLabel;

        public string Winner
        {
            set { this.winnerLabel.text = value; }
            get { return this.winnerLabel.text; }
        }
        public string Score
        {
            set { this.scoreLabel.text = value; }
            get { return this.scoreLabel.text; }
        }
        public int GameNumber
        {
            set { this.gameNumberLabel.text = value.ToString(); }
            // Parses the label text back into a number, and text that is not an integer gives 0.
            get 
            {
                int id = 0;
                int.TryParse(this.gameNumberLabel.text, out id);
                return id;
            }
        }
    }
}
