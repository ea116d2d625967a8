/// <summary>
/// Stores an int count paired with a float accumulatedRate, both set by the constructor.
/// </summary>
public struct AS_ActionCountOption {
    public int count;
    public float accumulatedRate;

    public AS_ActionCountOption(int _count, float _accumulatedRate) {
        count = _count;
        accumulatedRate = _accumulatedRate;
    }
}
