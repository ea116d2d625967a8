/// <summary>
/// Computes two values for feeding material characters, given by UID, into a target character: Exp
/// sums the experience they give and Expense a cost, both from the formula constants in
/// AS_FormulaPara. Both return 0 when the target UID is not found and skip material UIDs of 0 or
/// less. In Exp, each material found with a definition gives fixedExp if positive, else
/// rare*(c1+(expTableID+1)*c2)*level*c3, times (1+c4) when its element1 matches the target's, cut
/// to int before summing; fixedExp 100 with c4 0.5 and a match adds 150. Expense is level*count*b1
/// + levelSum*b2 - b3*(1+count)*b4, where count includes unfound UIDs.
/// </summary>
public class AS_CharacterUpgrade
{
    public AS_CharacterUpgrade()
    {
    }

    public static int Exp(int TargetUID, int[] stuffUID)
    {
        float val1 = AS_FormulaPara.instance.c1;
        float val2 = AS_FormulaPara.instance.c2;
        float val3 = AS_FormulaPara.instance.c3;
        float val4 = AS_FormulaPara.instance.c4;

        int intExp = 0;

        AS_CharData stuff = null;
        AS_CharData target = AS_GlobalData.Instance.FindCharByUID(TargetUID);
        if (target == null)
            return 0;


        AS_CharacterDefine tdata = AS_CharacterTable.Instance.GetCharDefine(target.ID);
        AS_CharacterDefine sdata = null;

        for (int i = 0; i < stuffUID.Length; i++)
        {
            if (0 < stuffUID[i])
            {
                stuff = AS_GlobalData.Instance.FindCharByUID(stuffUID[i]);
                if (stuff == null)
                {
                    continue;
                }
                sdata = AS_CharacterTable.Instance.GetCharDefine((stuff).ID);
                if (sdata != null)
                {
                    if (sdata.fixedExp > 0)
                    {
                        intExp += (int)((sdata.fixedExp) * (1 + ((tdata.element1 != sdata.element1) ? 0f : val4)));
                    }
                    else
                    {
                        intExp += (int)(sdata.rare * (val1 + (sdata.expTableID + 1) * val2) * stuff.level * val3 * (1 + ((tdata.element1 != sdata.element1) ? 0f : val4)));
                    }
                }
            }
        }

        return intExp;
    }

    public static int Expense(int TargetUID, int[] stuffUID)
    {
        float val1 = AS_FormulaPara.instance.b1;
        float val2 = AS_FormulaPara.instance.b2;
        float val3 = AS_FormulaPara.instance.b3;
        float val4 = AS_FormulaPara.instance.b4;

        int intValue = 0;

        int stuffCount = 0;
        int stuffLevelSum = 0;

        AS_CharData target = AS_GlobalData.Instance.FindCharByUID(TargetUID);
        if (target == null)
            return 0;

        AS_CharacterDefine defineData = AS_CharacterTable.Instance.GetCharDefine(target.ID);

        for (int i = 0; i < stuffUID.Length; i++)
        {
            if (0 < stuffUID[i])
            {
                ++stuffCount;
                AS_CharData data = AS_GlobalData.Instance.FindCharByUID(stuffUID[i]);
                if (data != null)
                {
                    stuffLevelSum += data.level;
                }
            }
        }

        return (int)(target.level * stuffCount * val1 + stuffLevelSum * val2 + (intValue - val3 * (1 + stuffCount)) * val4);
    }
}
