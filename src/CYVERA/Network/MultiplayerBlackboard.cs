/*
 * Static state shared across scenes for the current multiplayer session.
 * DynastyNetwork.RecordScore reads SeriesID from here when it sends a score.
 */
namespace CYVERA.Network
{
  public static class MultiplayerBlackboard
  {
    private static bool isMultiplayerMode = false;
    public static bool IsMultiplayerMode {
      get
      {
        return isMultiplayerMode;
      }
      set
      {
        isMultiplayerMode = value;
      }
    }
    public static int SeriesID { get; set; }
    public static string UserName { get; set; }
    public static string OpponentName { get; set; }
  }
}
