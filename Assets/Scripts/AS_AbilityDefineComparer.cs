/*
 * Compares ability definitions by their integer ID so that lists of them sort in ascending ID
 * order.
 */
using System.Collections;
using System.Collections.Generic;

public class AS_AbilityDefineComparer : IComparer<AS_AbilityDefine> {
    public int Compare(AS_AbilityDefine x, AS_AbilityDefine y) {
        return x.ID.CompareTo(y.ID);
    }
}
