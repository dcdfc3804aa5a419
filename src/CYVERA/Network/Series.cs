namespace CYVERA.Network
{
  /// <summary>
  /// A multiplayer series against one opponent, known to the server by ID.
  /// </summary>
  public class Series
  {
    public int ID { get; set; }
  }
}
