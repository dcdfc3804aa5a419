namespace ObjectPersistence {
/// <summary>
/// Serves one player's season stats for the tier given at construction.
/// </summary>
public class SeasonStatProvider : IStatProvider
{
  private Player _player;
  private Tier _tier;

  public SeasonStatProvider(Player player, Tier tier)
  {
    _player = player;
    _tier = tier;
  }

  public IPlayerStat GetStat(PlayerStatType type)
  {
    return _player.GetSeasonStat(type, _tier);
  }
}
}
