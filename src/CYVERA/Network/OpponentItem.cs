/*
 * List entry for a possible opponent that shows a name and a rating in labels. When its name is
 * clicked, it starts a series against that name and switches to the multiplayer screen.
 */
using UnityEngine;

namespace CYVERA.Network
{
    public class OpponentItem : MonoBehaviour
    {
        public UILabel ratingLabel;
        public UILabel nameLabel;

        public OpponentItem(string name, int rating) { if (this.nameLabel != null) this.Name = name; if (this.ratingLabel != null) this.Rating = rating; }
        public int Rating 
        {
            set { this.ratingLabel.text = value.ToString(); }
            // Reads the rating back from the label text, and non-numeric text yields 0.
            get 
            {
                int rating = 0;
                int.TryParse(this.ratingLabel.text, out rating);
                return rating;
            } 
        }
        public string Name
        {
            set { this.nameLabel.text = value; }
            get { return this.nameLabel.text; }
        }

        public void OnNameClicked()
        {
            DynastyNetwork.Instance.CreateSeries(this.Name);
            ScreenManager.ShowScreen("Multiplayer");
        }
    }
}
