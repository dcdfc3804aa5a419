/*
 * Writes a stat name, a season value and a career value into the three labels of one stats row.
 */
using UnityEngine;


public class PIStatItem : MonoBehaviour
{
    [SerializeField]
    private UILabel statLabel;
    [SerializeField]
    private UILabel seasonValue;
    [SerializeField]
    private UILabel careerValue;


    public void SetInfo(string statText, string seasonText, string careerText)
    {
        statLabel.text = statText;
        seasonValue.text = seasonText;
        careerValue.text = careerText;
    }
}
