/*
 * Serializable experience table with one value per level, indexed 0 through MAX_LEVEL.
 */
using System;

[Serializable]
public class AS_ExpTableDefine {
    public int ID;
    public int[] exp = new int[AS_Define.MAX_LEVEL + 1];
}
