/*
 * Pairs a pitcher's and a hitter's Handedness in one value; the constructor assigns both fields.
 */
namespace ObjectPersistence
{
    public struct HandednessOfPlayers
    {
        public HandednessOfPlayers(Handedness pitcherHandedness, Handedness hitterHandedness)
        {
            PitcherHandedness = pitcherHandedness;
            HitterHandedness = hitterHandedness;
        }

        public Handedness PitcherHandedness;
        public Handedness HitterHandedness;
    }
}
