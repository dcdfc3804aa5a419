/*
 * Shows one career detail by writing the given text to its value label.
 */
using UnityEngine;

public class CareerInfoItem : MonoBehaviour
{
    [SerializeField] UILabel itemValue;

    public void SetInfo(string valueText)
    {
        itemValue.text = valueText;
    }
}
