/*
 * Static lookup table of float multipliers indexed by two integers.
 */
using UnityEngine;

public struct AS_ElementPower {
    /// <summary>
    /// The table is six by six, and row zero and column zero hold only zeros.
    /// </summary>
    public static float[,] power = new float[,] {
            {0,0,0,0,0,0},
            {0,1,0.5f,1.5f,1,1},
            {0,1.5f,1,0.5f,1,1},
            {0,0.5f,1.5f,1,1,1},
            {0,1,1,1,1,1.5f},
            {0,1,1,1,1.5f,1}
        };
}
