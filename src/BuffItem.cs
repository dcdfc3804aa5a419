/*
 * Shows one item as an icon with a bar that tracks its remaining durability. Setup binds an item
 * and shows the widget, and Update refreshes the bar every frame. Hide only enables a scale tween.
 * HideAnimationFinished then unbinds the item, hides the object and rewinds that tween.
 */
using UnityEngine;
using ObjectPersistence;

public class BuffItem : MonoBehaviour 
{
    [SerializeField] private GameObject m_container;
	[SerializeField] private UISlider m_progressBar;
	[SerializeField] private UISprite m_icon;
	
	private Item m_item = null;
	
	/// <summary>
	/// Returns 0 when no item is bound or the item has no durability, so the bar reads empty
	/// instead of throwing.
	/// </summary>
	public float PercentLeft 
	{
		get
		{
			if(m_item == null)
			{
				return 0f;
			}
			else if(m_item.Durability == null)
			{
				return 0f;
			}
			else 
			{
				return m_item.Durability.CurrentPercentageLeft;
			}
		}
	}
	
	public bool IsUsed
	{
		get { return m_item != null; }
	}
	
	void Update()
	{
		m_progressBar.sliderValue = PercentLeft;
	}
	
	public void Setup(Item item)
	{
		m_item = item;
		// A null item throws here, because the argument is used before any check.
		m_icon.spriteName = m_item.IconName;
		m_icon.MakePixelPerfect();
		m_progressBar.sliderValue = PercentLeft;
		
		// Items without durability hide the bar, although Update keeps writing 0 into it.
		if(m_item.Durability == null)
		{
			m_progressBar.gameObject.SetActive(false);
		}
		else 
		{
			m_progressBar.gameObject.SetActive(true);
		}
		
		// Restores unit scale in case an earlier tween changed the container.
		m_container.transform.localScale = Vector3.one;
		this.gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		m_container.GetComponent<TweenScale>().enabled = true;
	}
	
	void Clear()
	{
		m_item = null;
		m_progressBar.sliderValue = 0;
		this.gameObject.SetActive(false);
        // Rewinds the tween so the next Hide can play it again.
        m_container.GetComponent<TweenScale>().Reset();
	}
	
	void HideAnimationFinished()
	{
		Clear();
	}
}
