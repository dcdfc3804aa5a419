/*
 * Connects to a SmartFoxServer zone and lobby through the NetworkConnection base, and sends
 * extension requests that list opponents and series, create a series and record a score. Each
 * outgoing SFSObject carries the id from User.MLBID. Replies come back through
 * OnExtensionResponse. That method raises GetOpponentListHandler or GetSeriesListHandler for those
 * two commands and passes every other reply to the base class. RecordScore reads
 * MultiplayerBlackboard.SeriesID, so that value must be set before scores are sent.
 */
using System;
using System.Collections.Generic;


using UnityEngine;

using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;

namespace CYVERA.Network
{
  public class DynastyNetwork : NetworkConnection 
  {
    /// <summary>
    /// Awake sets this to the most recent instance, so Instance returns null until a DynastyNetwork
    /// component has woken.
    /// </summary>
    static DynastyNetwork instance = null;

    public static DynastyNetwork Instance
    {
      get
      {
        return instance;
      }
    }

    /// <summary>
    /// These overrides hand the zone and room names to the NetworkConnection base.
    /// </summary>
    protected override string MainZone
    {
      get
      {
        return "CYVERADynasty";
      }
    }

    protected override string MainRoomName
    {
      get
      {
        return "Lobby";
      }
    }

    void Awake()
    {
      instance = this;
    }

    public event EventHandler<SmartFoxEventArgs> GetOpponentListHandler;
    public event EventHandler<SmartFoxEventArgs> GetSeriesListHandler;

    /// <summary>
    /// A known command with no subscribers is treated like an unknown one and goes to the base
    /// handler. Subscribe before calling GetOpponentList or GetSeriesList to receive the reply
    /// here.
    /// </summary>
    protected override void OnExtensionResponse(Sfs2X.Core.BaseEvent evt)
    {
      EventHandler<SmartFoxEventArgs> handler = null;
      string cmd = (string)evt.Params["cmd"];
      switch(cmd)
      {
      case "GetOpponentList":
        handler = GetOpponentListHandler;
        break;
      case "GetSeriesList":
        handler = GetSeriesListHandler;
        break;
      }

      if(handler != null)
      {
        // The reply payload sits under "params" and is passed to subscribers unchanged.
        ISFSObject dataObj = (SFSObject)evt.Params["params"];
        handler(this, new SmartFoxEventArgs(dataObj));
      }
      else
      {
        base.OnExtensionResponse(evt);
      }
    }

    public void GetInAppPurchases(List<string> productIDs)
    {
      GoogleIAB.queryInventory(productIDs.ToArray());
    }

    public static string GetIABKey()
    {
      string p1 = "IAB_KEY_PART_1_PLACEHOLDER";
      string p2 = "IAB_KEY_PART_2_PLACEHOLDER";
      string p3 = "IAB_KEY_PART_3_PLACEHOLDER";
      string p4 = "IAB_KEY_PART_4_PLACEHOLDER";
      string p5 = "IAB_KEY_PART_5_PLACEHOLDER";
      // The five parts are joined in the order 3, 4, 1, 5, 2, not in declaration order.
      return p3 + p4 + p1 + p5 + p2;
    }
    public void GetOpponentList()
    {
      ISFSObject data = new SFSObject();
      data.PutInt("id", User.MLBID);
      SmartFox.Send(new ExtensionRequest("GetOpponentList", data));
    }

    public void GetSeriesList()
    {
      ISFSObject data = new SFSObject();
      data.PutInt("id", User.MLBID);
      SmartFox.Send(new ExtensionRequest("GetSeriesList", data));
    }

    public void CreateSeries(string opponentName)
    {
      ISFSObject data = new SFSObject();
      data.PutUtfString("opponentname", opponentName);
      // Every series created here is fixed at three games.
      data.PutInt("numberofgames", 3);
      data.PutInt("id", User.MLBID);
      SmartFox.Send(new ExtensionRequest("CreateSeries", data));
    }

    public void RecordScore(int homeScore, int awayScore)
    {
      ISFSObject data = new SFSObject();
      data.PutInt("id", User.MLBID);
      data.PutInt("playerscore", homeScore);
      data.PutInt("opponentscore", awayScore);
      // The series id is read at send time, so it must already hold the current series.
      data.PutInt("seriesid", MultiplayerBlackboard.SeriesID);
      SmartFox.Send(new ExtensionRequest("RecordScore", data));
    }

    protected override void OnApplicationQuit()
    {
      base.OnApplicationQuit();
    }
  }
}
