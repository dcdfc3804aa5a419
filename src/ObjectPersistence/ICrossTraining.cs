/*
 * Pairs a fixed TrainingType with a Multiplier that may be changed.
 */
namespace ObjectPersistence
{
    public interface ICrossTraining
    {
        float Multiplier { get; set; }
        TrainingType Type { get; }
    }
}
