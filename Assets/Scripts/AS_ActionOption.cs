/// <summary>
/// Pairs an AS_ActionRate with a float accumulatedRate, both assigned by the single constructor.
/// </summary>
public struct AS_ActionOption {
    public AS_ActionRate actionRate;
    public float accumulatedRate;

    public AS_ActionOption(AS_ActionRate _actionRate, float _accumulatedRate) {
        actionRate = _actionRate;
        accumulatedRate = _accumulatedRate;
    }
}
