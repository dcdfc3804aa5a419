// Stands in for the older SmartFox client API (SmartFoxClientAPI): no server to reach, connecting reports failure; SFSObject is a plain keyed store.
using System.Collections.Generic;

namespace SmartFoxClientAPI
{
	public class SmartFoxClient
	{
		public delegate void OnConnectionDelegate(bool success, string error);
		public event OnConnectionDelegate onConnection;
		public bool IsConnected() { return false; }
		public void Connect(string ipAdr, int port) { if (onConnection != null) onConnection(false, "No server to connect to"); }
		public void Disconnect() { }
	}
}

namespace SmartFoxClientAPI.Data
{
	public class SFSObject
	{
		readonly Dictionary<object, object> data = new Dictionary<object, object>();
		public void Put(object key, object value) { data[key] = value; }
		public object Get(object key) { object v; return data.TryGetValue(key, out v) ? v : null; }
		public int Size() { return data.Count; }
	}
}
