/*
 * Sets one filter entry's label, id and selection backing, points its button message at the
 * enclosing StoreFilter, and dims the label to a quarter alpha when the entry is disabled.
 */
using UnityEngine;

public class StoreFilterItem : MonoBehaviour {

	[SerializeField] private UILabel label;
	[SerializeField] private UISprite backing;

	public string filterId = string.Empty;

	public void SetInfo(string labelText, string filterId, bool selected, bool isEnabled)

    {
        this.filterId = filterId;
		label.text = labelText;
		if (selected)
		{
			backing.gameObject.SetActive(true);
		}
		else
		{
			backing.gameObject.SetActive(false);
		}
		UIButtonMessage message = GetComponent<UIButtonMessage>();
		TeamColorButton teamColor = GetComponent<TeamColorButton>();
		message.target = NGUITools.FindInParents<StoreFilter>(gameObject).gameObject;
		if (isEnabled)
		{
			label.alpha = 1.0f;
		}
		else
		{
			label.alpha = 0.25f;
		}
	}
}
