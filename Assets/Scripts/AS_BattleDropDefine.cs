/*
 * Two drop-rate definitions each turn a per-type weight array into a cumulative table whose last
 * entry is the total weight, indexed in step with a shared drop-type table. BuildRateTable uses
 * the base weights, and UpdateRateTable adds four per-call bonuses on top. The hit define sums
 * only money, soul and the two small stones. The spark define sums money, soul, the two big stones
 * and the last two entries. Skipped entries repeat the previous sum, so they get a zero-width
 * range.
 */
using UnityEngine;

// hit drop
public class AS_HitDropDefine
{
    public static readonly int TABLE_SIZE = 9;
    /// <summary>
    /// Index i names the drop type whose weight is table[i] and whose upper bound is rateTable[i];
    /// index 0 is INVALID and its bound is always 0.
    /// </summary>
    public static AS_DropType[] typeTable = 
    {
        AS_DropType.INVALID, AS_DropType.MONEY, AS_DropType.SOUL, AS_DropType.S_STONE, AS_DropType.R_STONE, AS_DropType.BS_STONE, AS_DropType.BR_STONE, AS_DropType.EXP, AS_DropType.ITEM
    };

	public float totalRate = 0;

	public int skillStoneMin = 1;
	public int skillStoneMax = 1;
	public int recoverStoneMin = 1;
	public int recoverStoneMax = 1;

    public float[] table = new float[TABLE_SIZE];
    public float[] rateTable = new float[TABLE_SIZE];

    /// <summary>
    /// With table[1..4] = 10, 5, 3, 2, rateTable becomes 0, 10, 15, 18, 20, 20, 20, 20, 20 and
    /// totalRate is 20; weights in table[5..8] are ignored.
    /// </summary>
    public void BuildRateTable()
    {
        rateTable[0] = 0;
        rateTable[1] = rateTable[0] + table[1]; // money
        rateTable[2] = rateTable[1] + table[2]; // soul
        rateTable[3] = rateTable[2] + table[3]; // s-stone
        rateTable[4] = rateTable[3] + table[4]; // r-stone
        rateTable[5] = rateTable[4]; // bs-stone
        rateTable[6] = rateTable[5]; // br-stone
        rateTable[7] = rateTable[6];
        rateTable[8] = rateTable[7];

		totalRate = rateTable[8];
    }

    /// <summary>
    /// Works like BuildRateTable but adds the four bonuses to the money, soul and small stone
    /// widths; table is left unchanged, so a later BuildRateTable drops the bonuses.
    /// </summary>
    public void UpdateRateTable(float moneyUp, float soulUp, float ssUp, float rsUp)
    {
        rateTable[0] = 0;
        rateTable[1] = rateTable[0] + table[1] + moneyUp;
        rateTable[2] = rateTable[1] + table[2] + soulUp;
        rateTable[3] = rateTable[2] + table[3] + ssUp;
        rateTable[4] = rateTable[3] + table[4] + rsUp;
        rateTable[5] = rateTable[4];
        rateTable[6] = rateTable[5];
        rateTable[7] = rateTable[6];
        rateTable[8] = rateTable[7];

		totalRate = rateTable[8];
    }
}

// spark (limit free) drop
[System.Serializable]
public class AS_SparkDropDefine
{
    public static readonly int TABLE_SIZE = 9;
    public static AS_DropType[] typeTable = 
    {
        AS_DropType.INVALID, AS_DropType.MONEY, AS_DropType.SOUL, AS_DropType.S_STONE, AS_DropType.R_STONE, AS_DropType.BS_STONE, AS_DropType.BR_STONE, AS_DropType.EXP, AS_DropType.ITEM
    };

	public float totalRate = 0;

	public int bigSkillStoneMin = 1;
	public int bigSkillStoneMax = 1;
	public int bigRecoverStoneMin = 1;
	public int bigRecoverStoneMax = 1;

    public float[] table = new float[TABLE_SIZE];
    public float[] rateTable = new float[TABLE_SIZE];

    public void BuildRateTable()
    {
        rateTable[0] = 0;
        rateTable[1] = rateTable[0] + table[1]; // money
        rateTable[2] = rateTable[1] + table[2]; // soul
        rateTable[3] = rateTable[2];
        rateTable[4] = rateTable[3];
        rateTable[5] = rateTable[4] + table[5]; // bs-stone
        rateTable[6] = rateTable[5] + table[6]; // br-stone
        rateTable[7] = rateTable[6] + table[7];
        rateTable[8] = rateTable[7] + table[8];

		totalRate = rateTable[8];
    }

    /// <summary>
    /// Here ssUp and rsUp widen the big stone entries 5 and 6, because entries 3 and 4 have zero
    /// width in this table.
    /// </summary>
    public void UpdateRateTable(float moneyUp, float soulUp, float ssUp, float rsUp)
    {
        rateTable[0] = 0;
        rateTable[1] = rateTable[0] + table[1] + moneyUp;
        rateTable[2] = rateTable[1] + table[2] + soulUp;
        rateTable[3] = rateTable[2];
        rateTable[4] = rateTable[3];
        rateTable[5] = rateTable[4] + table[5] + ssUp;
        rateTable[6] = rateTable[5] + table[6] + rsUp;
        rateTable[7] = rateTable[6] + table[7];
        rateTable[8] = rateTable[7] + table[8];

		totalRate = rateTable[8];
    }
}
