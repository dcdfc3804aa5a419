/*
 * Callback that receives a stat kind, new season and career values, and an amount.
 */
namespace ObjectPersistence
{
    public delegate void PlayerStatUpdated(
        PlayerStatType stat, 
        float newSeasonValue, 
        float newCareerValue, 
        float amount);
}
