/*
 * Base class for a scene object that owns one SmartFox client. Connect creates the client and its
 * listeners once and opens the socket. Login or CreateAccount remembers the credentials and sends
 * them as soon as the socket is up. A successful login records the user id and joins the main
 * room. Update pumps the client's event queue every frame with ProcessEvents. Subclasses supply
 * the zone and room names and override OnExtensionResponse for server commands.
 */
using System.Collections.Generic;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace CYVERA.Network
{
  /// <summary>
  /// Connects to the game server, logs in to MainZone, joins MainRoomName and hands extension
  /// responses to OnExtensionResponse. Host and port are scene settings; failures show on Login.
  /// </summary>
  public abstract class NetworkConnection : MonoBehaviour
  {
    public string serverHost = "";
    public int serverPort = 9933;

    protected abstract string MainZone { get; }
    protected abstract string MainRoomName { get; }

    protected SmartFox SmartFox { get; private set; }
    /// <summary>
    /// Set from the login reply and cleared when the connection drops; IsLoggedIn only checks it
    /// for null.
    /// </summary>
    protected UserInfo User { get; private set; }

    /// <summary>
    /// The last credentials passed to SendLogin, kept so OnConnection can send them once the
    /// connection succeeds; a null m_email means no login has been asked for yet.
    /// </summary>
    private string m_email;
    private string m_password;
    private bool m_createAccount;

    public void Connect()
    {
      // The client and its five listeners are created only once, so calling Connect again, for
      // example after a dropped connection, reuses them instead of adding duplicate handlers.
      if (SmartFox == null)
      {
        SmartFox = new SmartFox();
        SmartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        SmartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        SmartFox.AddEventListener(SFSEvent.LOGIN, OnLogin);
        SmartFox.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
        SmartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
      }
      if (!SmartFox.IsConnected)
      {
        SmartFox.Connect(serverHost, serverPort);
      }
    }

    public void Login(string email, string password)
    {
      SendLogin(email, password, false);
    }

    // A new account is a login carrying the "create" flag for the zone's login handler.
    public void CreateAccount(string email, string password)
    {
      SendLogin(email, password, true);
    }

    public bool IsLoggedIn()
    {
      return User != null;
    }

    /// <summary>
    /// Reports only the device's network reachability as Unity sees it; it says nothing about
    /// whether the game server answers.
    /// </summary>
    public bool HasInternetConnection()
    {
      return Application.internetReachability != NetworkReachability.NotReachable;
    }

    private void SendLogin(string email, string password, bool createAccount)
    {
      m_email = email;
      m_password = password;
      m_createAccount = createAccount;
      // When not connected yet nothing is sent, and OnConnection sends the stored credentials
      // after the connection succeeds, so Login may be called before or after Connect.
      if (SmartFox != null && SmartFox.IsConnected)
      {
        ISFSObject data = new SFSObject();
        // The flag travels as an int: 1 to create an account, 0 for a plain login.
        data.PutInt("create", m_createAccount ? 1 : 0);
        SmartFox.Send(new LoginRequest(m_email, m_password, MainZone, data));
      }
    }

    private void OnConnection(BaseEvent evt)
    {
      if ((bool)evt.Params["success"])
      {
        // Sends the remembered credentials, if any, so a login requested before the connection
        // finished still goes out; after a reconnect this logs in again with the last credentials.
        if (m_email != null) SendLogin(m_email, m_password, m_createAccount);
      }
      else
      {
        ShowError("Unable to connect");
      }
    }

    private void OnConnectionLost(BaseEvent evt)
    {
      User = null;
    }

    private void OnLogin(BaseEvent evt)
    {
      // The login reply's data object must carry an int id, which becomes the user's MLBID; the
      // main room is joined right after.
      ISFSObject data = (ISFSObject)evt.Params["data"];
      User = new UserInfo { MLBID = data.GetInt("id") };
      SmartFox.Send(new JoinRoomRequest(MainRoomName));
    }

    private void OnLoginError(BaseEvent evt)
    {
      ShowError((string)evt.Params["errorMessage"]);
    }

    protected virtual void OnExtensionResponse(BaseEvent evt)
    {
      // The default only logs the command name; subclasses override it to handle their own
      // commands.
      Debug.Log("Unhandled extension response " + evt.Params["cmd"]);
    }

    private void ShowError(string error)
    {
      // The Login screen is looked up on every error; if none is in the scene, the message is
      // dropped.
      Login login = FindObjectOfType(typeof(Login)) as Login;
      if (login != null) login.SetErrorLabel(error);
    }

    protected void Update()
    {
      if (SmartFox != null) SmartFox.ProcessEvents();
    }

    protected virtual void OnApplicationQuit()
    {
      if (SmartFox != null && SmartFox.IsConnected) SmartFox.Disconnect();
    }
  }
}
