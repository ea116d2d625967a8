/*
 * Serializable struct keeping three int counters for an action.
 */
using System;
[Serializable]
public struct AS_ActionRecord {
    public int cooldownActionCount;
    public int cooldownTurnCount;
    public int count;

    /// <summary>
    /// Zeroes all three counters at once.
    /// </summary>
    public void Reset() {
        cooldownActionCount = 0;
        cooldownTurnCount = 0;
        count = 0;
    }
}
