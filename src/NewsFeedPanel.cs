using System.Collections.Generic;
using UnityEngine;
using ObjectPersistence;

/// <summary>
/// The news ticker along the bottom of the navigation bar. The career's visible news items (shown
/// again whenever the feed changes), then one ad, enter one by one at the right edge (x runs from the left screen edge); once none is left
/// to add, items leaving on the left wrap round behind the last one.
/// </summary>
public class NewsFeedPanel : MonoBehaviour
{
	[SerializeField] private GameObject m_itemRoot;
	[SerializeField] private GameObject m_newsItemPrefab;
	[SerializeField] private GameObject m_adItemPrefab;
	[SerializeField] private float m_scrollSpeed = 40f;
	[SerializeField] private float m_itemSpacing = 20f;

	private static NewsFeedPanel instance;

	private Queue<NewsFeed.Item> m_pendingNews = new Queue<NewsFeed.Item>();
	private bool m_adPending;
	private List<MonoBehaviour> m_items = new List<MonoBehaviour>();
	private float m_totalItemWidth;
	private NewsFeed m_shownFeed;
	private int m_shownVersion;

	public bool IsNewsRemaining { get { return m_pendingNews.Count > 0 || m_adPending; } }
	public float TotalItemWidth { get { return m_totalItemWidth; } }

	void Awake()
	{
		instance = this;
	}

	public static void Show()
	{
		if (instance != null)
		{
			NGUITools.SetActive(instance.gameObject, true);
			instance.Rebuild();
		}
	}

	public static void Hide()
	{
		if (instance != null)
		{
			NGUITools.SetActive(instance.gameObject, false);
		}
	}

	private void Rebuild()
	{
		foreach (MonoBehaviour item in m_items)
		{
			item.gameObject.SetActive(false);
			Destroy(item.gameObject);
		}
		m_items.Clear();
		m_totalItemWidth = 0f;

		Vector3 rootPos = m_itemRoot.transform.localPosition;
		rootPos.x = -ScreenManager.ScreenDipWidth / 2f;
		m_itemRoot.transform.localPosition = rootPos;

		m_shownFeed = CYVERAGameState.Instance.NewsFeed;
		m_shownVersion = m_shownFeed.Version;
		m_pendingNews = new Queue<NewsFeed.Item>(m_shownFeed.VisibleItems());
		m_adPending = (AdManager.Instance != null);
		AddNextItem(ScreenManager.ScreenDipWidth);
	}

	/// <summary>
	/// Called by the newest item once it is fully on screen: the next one follows it.
	/// </summary>
	public void OnNewsItemFullyVisible()
	{
		MonoBehaviour last = m_items[m_items.Count - 1];
		AddNextItem(last.transform.localPosition.x + ItemWidth(last) + m_itemSpacing);
	}

	private void AddNextItem(float x)
	{
		MonoBehaviour item = null;
		if (m_pendingNews.Count > 0)
		{
			NewsFeed.Item news = m_pendingNews.Dequeue();
			FeedItemTemplate template = news.Template;
			object[] args = { news.Arg0, news.Arg1, news.Arg2 };
			string text = string.Format(template.title, args) + " " + string.Format(template.body, args);
			item = NewNewsFeedItem.GenerateItem(m_itemRoot, m_newsItemPrefab, x, template.icon, text);
		}
		else if (m_adPending)
		{
			m_adPending = false;
			item = NewsFeedAdItem.GenerateItem(m_itemRoot, m_adItemPrefab, x);
		}

		if (item != null)
		{
			m_items.Add(item);
			m_totalItemWidth += ItemWidth(item) + m_itemSpacing;
		}
	}

	private static float ItemWidth(MonoBehaviour item)
	{
		NewNewsFeedItem news = item as NewNewsFeedItem;
		return (news != null) ? news.ItemWidth : ((NewsFeedAdItem)item).ItemWidth;
	}

	void Update()
	{
		// The feed changed since it was shown (e.g. the next game announced after the bar showed).
		if (m_shownFeed != CYVERAGameState.Instance.NewsFeed || m_shownVersion != m_shownFeed.Version)
		{
			Rebuild();
			return;
		}
		float amount = -m_scrollSpeed * Time.deltaTime;
		int count = m_items.Count;
		for (int i = 0; i < count; i++)
		{
			NewNewsFeedItem news = m_items[i] as NewNewsFeedItem;
			if (news != null)
			{
				news.ScrollBy(amount);
			}
			else
			{
				((NewsFeedAdItem)m_items[i]).ScrollBy(amount);
			}
		}
	}
}
