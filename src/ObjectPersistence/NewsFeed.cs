using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ObjectPersistence
{
	/// <summary>
	/// The career's news: dated items made from the news templates, one per id and level (a repeat
	/// trigger replaces the older one). An item stays through the day after its date (a game's
	/// result is announced on the next day).
	/// </summary>
	public class NewsFeed
	{
		public class Item
		{
			public NewsItemID Id;
			public int Level;
			public BallGameDate Date;
			public string Arg0;
			public string Arg1;
			public string Arg2;

			public FeedItemTemplate Template
			{
				get { return DataManager.Instance.NewsFeedStore.GetFeedItem(Id); }
			}
		}

		private List<Item> items = new List<Item>();

		/// <summary>Counts the changes to the items, so a view can tell when to show them again.</summary>
		public int Version { get; private set; }

		public void TriggerItem(NewsItemID id, BallGameDate date, params object[] args)
		{
			TriggerItem(id, 0, date, args);
		}

		public void TriggerItem(NewsItemID id, int level, BallGameDate date, params object[] args)
		{
			items.RemoveAll(item => item.Id == id && item.Level == level);

			Item newItem = new Item { Id = id, Level = level, Date = new BallGameDate(date) };
			newItem.Arg0 = (args.Length > 0 && args[0] != null) ? args[0].ToString() : null;
			newItem.Arg1 = (args.Length > 1 && args[1] != null) ? args[1].ToString() : null;
			newItem.Arg2 = (args.Length > 2 && args[2] != null) ? args[2].ToString() : null;
			items.Add(newItem);
			Version++;
		}

		public void RemoveItem(NewsItemID id)
		{
			if (items.RemoveAll(item => item.Id == id) > 0)
			{
				Version++;
			}
		}

		/// <summary>
		/// Highest priority (lowest number) first, newest first within a priority.
		/// </summary>
		public IEnumerable<Item> VisibleItems()
		{
			return items.OrderBy(item => item.Template.priority).ThenByDescending(item => item.Date.ToInt()).ToList();
		}

		public void OnDateAdvanced()
		{
			BallGameDate today = CYVERAGameState.Instance.CurrentDate;
			if (items.RemoveAll(item => DayAfter(item.Date).LessThan(today)) > 0)
			{
				Version++;
			}
		}

		private static BallGameDate DayAfter(BallGameDate date)
		{
			BallGameDate next = new BallGameDate(date);
			next.Advance();
			return next;
		}

		public XElement ToXElement()
		{
			XElement element = new XElement("NewsFeed");
			foreach (Item item in items)
			{
				XElement itemElement = new XElement("Item",
					new XAttribute("id", item.Id.ToString()),
					new XAttribute("level", item.Level),
					new XAttribute("date", item.Date.ToInt()));
				if (item.Arg0 != null) itemElement.Add(new XAttribute("arg0", item.Arg0));
				if (item.Arg1 != null) itemElement.Add(new XAttribute("arg1", item.Arg1));
				if (item.Arg2 != null) itemElement.Add(new XAttribute("arg2", item.Arg2));
				element.Add(itemElement);
			}
			return element;
		}

		public static NewsFeed FromXElement(XElement element)
		{
			NewsFeed feed = new NewsFeed();
			foreach (XElement itemElement in element.Elements("Item"))
			{
				feed.items.Add(new Item
				{
					Id = (NewsItemID)System.Enum.Parse(typeof(NewsItemID), itemElement.Attribute("id").Value),
					Level = int.Parse(itemElement.Attribute("level").Value),
					Date = new BallGameDate(int.Parse(itemElement.Attribute("date").Value)),
					Arg0 = (string)itemElement.Attribute("arg0"),
					Arg1 = (string)itemElement.Attribute("arg1"),
					Arg2 = (string)itemElement.Attribute("arg2")
				});
			}
			return feed;
		}
	}
}
