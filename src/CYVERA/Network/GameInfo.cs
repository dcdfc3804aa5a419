/*
 * Holds one game's result as read from a server SFSObject. CreateFromSFSObject fills the ids, the
 * game number and both scores from snake_case keys, and leaves Player, Opponent and Winner unset
 * for the caller to fill.
 */
using Sfs2X.Entities.Data;

namespace CYVERA.Network
{
  public class GameInfo
  {
    public int ID{get;set;}
    public int GameNumber{get;set;}
    public int PlayerID{get;set;}
    public int PlayerScore{get;set;}
    public int OpponentID{get;set;}
    public int OpponentScore{get;set;}
    public UserInfo Player{get;set;}
    public UserInfo Opponent{get;set;}
    public string Winner{get;set;}

    public static GameInfo CreateFromSFSObject(ISFSObject gameSFSObject)
    {
      return new GameInfo()
      {
        ID = gameSFSObject.GetInt("id"),
        GameNumber = gameSFSObject.GetInt("game_number"),
        PlayerID = gameSFSObject.GetInt("player_id"),
        PlayerScore = gameSFSObject.GetInt("player_score"),
        OpponentID = gameSFSObject.GetInt("opponent_id"),
        OpponentScore = gameSFSObject.GetInt("opponent_score")
      };
    }
  }
}
