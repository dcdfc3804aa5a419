/*
 * Holds a float range whose setters refuse to let the bounds cross, with the midpoint available as
 * Average.
 */
namespace ObjectPersistence {
  public class MinMax {
    private float min;
    private float max;

    public MinMax(float min, float max) {
      this.min = min;
      this.max = max;
    }

    public float Average {
      get {
        return (min + max) / 2.0f;
      }
    }

    public float Min {
      get {
        return min;
      }
      set {
        // A value above the current max is silently ignored: with 2..5, setting Min to 6 leaves
        // Min at 2.
        if (value <= max) {
          min = value;
        }
      }
    }

    public float Max {
      get {
        return max;
      }
      set {
        // Likewise a Max below the current min is dropped, so the range stays ordered once it
        // starts ordered.
        if (value >= min) {
          max = value;
        }
      }
    }
  }
}
