/*
 * A requirement met when any facility in CYVERAGameState.FacilitiesOwned has an Id equal to
 * FacilityId. Duplicate matches still count as met, and an empty collection means not met. Clone
 * copies only the id.
 */
using System.Linq;

namespace ObjectPersistence
{
    public class OwnFacilityRequirement : IRequirement
    {
        public int FacilityId;

        public OwnFacilityRequirement(int id)
        {
            FacilityId = id;
        }

        public RequirementType RequirementType { get { return RequirementType.OwnFacilityRequirement; } }
        public IRequirement Clone()
        {
            return new OwnFacilityRequirement(FacilityId);
        }

        public bool IsMet()
        {
            var searchResults = from facility in CYVERAGameState.Instance.FacilitiesOwned
                                where facility.Id == FacilityId
                                select facility.Id;
            int[] array = searchResults.ToArray<int>();
            return array.Length > 0;
        }
    }
}
