/*
 * Loads news-feed templates with XmlSerializer from a string or from a Unity TextAsset. The root
 * element is CYVERA, a NewsFeed array holds Feed elements, and each template's fields are read
 * from attributes. GetFeedItem finds a template by the name of an enum id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Linq;

namespace ObjectPersistence
{
    [System.Serializable]
    public class FeedItemTemplate
    {
        [XmlAttribute]
        public string id;
        [XmlAttribute]
        public string title;
        [XmlAttribute]
        public string body;
        [XmlAttribute]
        public string category;
        [XmlAttribute]
        public string icon;
        [XmlAttribute]
        public int priority;
    }

    [XmlRoot("CYVERA")]
    [System.Serializable]
    public class NewsFeedStore
    {
        [XmlArray("NewsFeed")]
        [XmlArrayItem("Feed")]
        public List<FeedItemTemplate> FeedItemTemplates = new List<FeedItemTemplate>();

        public static NewsFeedStore LoadFromString(string text)
        {
            // The string is encoded with Encoding.Default, whose code page depends on the runtime,
            // before XmlSerializer reads it.
            MemoryStream stream = new MemoryStream(Encoding.Default.GetBytes(text));
            var serializer = new XmlSerializer(typeof(NewsFeedStore));
            return serializer.Deserialize(stream) as NewsFeedStore;
        }

        public static NewsFeedStore LoadFromXml(TextAsset asset)
        {
            MemoryStream stream = new MemoryStream(asset.bytes);
            var serializer = new XmlSerializer(typeof(NewsFeedStore));
            return serializer.Deserialize(stream) as NewsFeedStore;
        }

        public FeedItemTemplate GetFeedItem(NewsItemID id)
        {
            string idString = id.ToString();

            var searchResults = from FeedItemTemplate feedItem in FeedItemTemplates
                                where feedItem.id == idString
                                select feedItem;
            // Returns the first match when ids repeat. The comparison is case-sensitive against
            // the enum name, and no match throws an IndexOutOfRangeException.
            return searchResults.ToArray()[0];
        }
    }
}
