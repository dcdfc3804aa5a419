// Stands in for the SmartFox 2X client (Sfs2X): a game server with nothing to connect to; connect and login report failure.
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Sfs2X
{
	public class SmartFox
	{
		readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
		public SmartFox() { }
		public SmartFox(bool debug) { }
		public bool IsConnected { get { return false; } }
		public User MySelf { get { return null; } }
		public Room LastJoinedRoom { get { return null; } }
		public void AddEventListener(string type, EventListenerDelegate listener) { EventListenerDelegate d; listeners.TryGetValue(type, out d); listeners[type] = d + listener; }
		public void RemoveEventListener(string type, EventListenerDelegate listener) { EventListenerDelegate d; if (listeners.TryGetValue(type, out d)) listeners[type] = d - listener; }
		public void RemoveAllEventListeners() { listeners.Clear(); }
		public void Connect(string host, int port) { Dispatch(SFSEvent.CONNECTION, "success", false, "errorMessage", "No server to connect to"); }
		public void Connect() { Connect(null, 0); }
		public void Disconnect() { }
		/// <summary>
		/// ProcessEvents does nothing because Connect and Send call listeners at once, while the
		/// SmartFox client in thread-safe mode queues events and runs them only inside
		/// ProcessEvents.
		/// </summary>
		public void ProcessEvents() { }
		/// <summary>
		/// Only login and room-join requests produce an event. Any other request, ExtensionRequest
		/// included, is dropped with no response.
		/// </summary>
		public void Send(IRequest request)
		{
			if (request is LoginRequest) Dispatch(SFSEvent.LOGIN_ERROR, "errorMessage", "Not connected", "errorCode", (short)-1);
			else if (request is JoinRoomRequest) Dispatch(SFSEvent.ROOM_JOIN_ERROR, "errorMessage", "Not connected", "errorCode", (short)-1);
		}
		void Dispatch(string type, params object[] kv)
		{
			Hashtable p = new Hashtable();
			for (int i = 0; i + 1 < kv.Length; i += 2) p[kv[i]] = kv[i + 1];
			EventListenerDelegate d;
			if (listeners.TryGetValue(type, out d) && d != null) d(new SFSEvent(type, p));
		}
	}
}

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);
	public class BaseEvent
	{
		public BaseEvent(string type, IDictionary args) { Type = type; Params = args ?? new Hashtable(); }
		public string Type { get; private set; }
		public IDictionary Params { get; set; }
	}
	public class SFSEvent : BaseEvent
	{
		public const string CONNECTION = "connection", CONNECTION_LOST = "connectionLost", LOGIN = "login", LOGIN_ERROR = "loginError",
			LOGOUT = "logout", ROOM_JOIN = "roomJoin", ROOM_JOIN_ERROR = "roomJoinError", EXTENSION_RESPONSE = "extensionResponse";
		public SFSEvent(string type, IDictionary args) : base(type, args) { }
	}
}

namespace Sfs2X.Entities
{
	public class User { public int Id; public string Name; }
	public class Room { public int Id; public string Name; }
}

namespace Sfs2X.Requests
{
	public interface IRequest { }
	public class ExtensionRequest : IRequest
	{
		public string Command; public ISFSObject Parameters; public Room Room;
		public ExtensionRequest(string cmd, ISFSObject parameters) : this(cmd, parameters, null) { }
		public ExtensionRequest(string cmd, ISFSObject parameters, Room room) { Command = cmd; Parameters = parameters; Room = room; }
	}
	public class LoginRequest : IRequest
	{
		public string UserName, Password, ZoneName; public ISFSObject Parameters;
		public LoginRequest(string userName, string password, string zoneName) : this(userName, password, zoneName, null) { }
		public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters) { UserName = userName; Password = password; ZoneName = zoneName; Parameters = parameters; }
	}
	public class JoinRoomRequest : IRequest { public object Room; public JoinRoomRequest(object room) { Room = room; } }
	public class LogoutRequest : IRequest { }
}

namespace Sfs2X.Logging
{
	public enum LogLevel { DEBUG, INFO, WARN, ERROR }
}
