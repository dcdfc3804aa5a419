using System.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// One level of a facility (DurabilityRating = level, 0 = not bought). Cost is the price of
    /// the next level (entry Id+1); Effects apply when this level is bought.
    /// </summary>
    public class Facility
    {
        public static int MaxLevel;
        public static int MaxMiscLevel;

        public int Id;
        public ItemType FacilityType;
        public string Title;
        public string Description;
        public string IconName;
        public int DurabilityRating;
        public Cost Cost;
        public IEffect[] Effects;

        public Facility(int id, ItemType type, string title, string description, string iconName, int rating, Cost cost, IEffect[] effects)
        {
            Id = id;
            FacilityType = type;
            Title = title;
            Description = description;
            IconName = iconName;
            DurabilityRating = rating;
            Cost = cost;
            Effects = effects;
        }

        public bool HasBeenPurchased()
        {
            return CYVERAGameState.Instance.FacilitiesOwned.Any(f => f.Id == Id);
        }
    }
}
