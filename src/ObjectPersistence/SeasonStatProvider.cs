namespace ObjectPersistence {
/// <summary>
/// Serves one player's season (or, for a career provider, career) stats for the tier given at construction.
/// </summary>
public class SeasonStatProvider : IStatProvider
{
  private Player _player;
  private Tier _tier;
  private bool _career;

  public SeasonStatProvider(Player player, Tier tier, bool career = false)
  {
    _player = player;
    _tier = tier;
    _career = career;
  }

  public IPlayerStat GetStat(PlayerStatType type)
  {
    return _career ? _player.GetStat(type, _tier) : _player.GetSeasonStat(type, _tier);
  }
}
}
