// Stands in for the SmartFox 2X client's data containers (Sfs2X.Entities.Data): plain keyed and indexed stores.
using System.Collections.Generic;

namespace Sfs2X.Entities.Data
{
	public interface ISFSObject
	{
		bool ContainsKey(string key); string[] GetKeys(); int Size(); void RemoveElement(string key);
		void PutInt(string key, int v); int GetInt(string key); void PutLong(string key, long v); long GetLong(string key);
		void PutFloat(string key, float v); float GetFloat(string key); void PutDouble(string key, double v); double GetDouble(string key);
		void PutBool(string key, bool v); bool GetBool(string key); void PutUtfString(string key, string v); string GetUtfString(string key);
		void PutSFSObject(string key, ISFSObject v); ISFSObject GetSFSObject(string key); void PutSFSArray(string key, ISFSArray v); ISFSArray GetSFSArray(string key);
	}

	/// <summary>
	/// Values stay as live objects in a dictionary and are never encoded, while the SmartFox
	/// client's SFSObject can also turn itself into binary or JSON.
	/// </summary>
	public class SFSObject : ISFSObject
	{
		readonly Dictionary<string, object> data = new Dictionary<string, object>();
		public static SFSObject NewInstance() { return new SFSObject(); }
		T Get<T>(string key) { object v; return data.TryGetValue(key, out v) && v is T ? (T)v : default(T); }
		public bool ContainsKey(string key) { return data.ContainsKey(key); }
		public string[] GetKeys() { return new List<string>(data.Keys).ToArray(); }
		public int Size() { return data.Count; }
		public void RemoveElement(string key) { data.Remove(key); }
		public void PutInt(string key, int v) { data[key] = v; }
		public int GetInt(string key) { return Get<int>(key); }
		public void PutLong(string key, long v) { data[key] = v; }
		public long GetLong(string key) { return Get<long>(key); }
		public void PutFloat(string key, float v) { data[key] = v; }
		public float GetFloat(string key) { return Get<float>(key); }
		public void PutDouble(string key, double v) { data[key] = v; }
		public double GetDouble(string key) { return Get<double>(key); }
		public void PutBool(string key, bool v) { data[key] = v; }
		public bool GetBool(string key) { return Get<bool>(key); }
		public void PutUtfString(string key, string v) { data[key] = v; }
		public string GetUtfString(string key) { return Get<string>(key); }
		public void PutSFSObject(string key, ISFSObject v) { data[key] = v; }
		public ISFSObject GetSFSObject(string key) { return Get<ISFSObject>(key); }
		public void PutSFSArray(string key, ISFSArray v) { data[key] = v; }
		public ISFSArray GetSFSArray(string key) { return Get<ISFSArray>(key); }
	}

	public interface ISFSArray
	{
		int Size(); object GetElementAt(int i);
		void AddInt(int v); int GetInt(int i); void AddUtfString(string v); string GetUtfString(int i);
		void AddSFSObject(ISFSObject v); ISFSObject GetSFSObject(int i);
	}

	public class SFSArray : ISFSArray
	{
		readonly List<object> data = new List<object>();
		public static SFSArray NewInstance() { return new SFSArray(); }
		public int Size() { return data.Count; }
		public object GetElementAt(int i) { return data[i]; }
		public void AddInt(int v) { data.Add(v); }
		public int GetInt(int i) { return (int)data[i]; }
		public void AddUtfString(string v) { data.Add(v); }
		public string GetUtfString(int i) { return (string)data[i]; }
		public void AddSFSObject(ISFSObject v) { data.Add(v); }
		public ISFSObject GetSFSObject(int i) { return (ISFSObject)data[i]; }
	}
}
