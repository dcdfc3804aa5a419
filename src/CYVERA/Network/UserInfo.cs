namespace CYVERA.Network
{
  /// <summary>
  /// The logged-in account; MLBID is the account id the server extensions expect.
  /// </summary>
  public class UserInfo
  {
    public int MLBID { get; set; }
  }
}
