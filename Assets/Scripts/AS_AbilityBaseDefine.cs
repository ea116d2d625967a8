/*
 * Base for ability definitions: four modifier lists grouped by when they apply, an apply type and
 * a success rate, with ConditionValid left to subclasses.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AS_AbilityBaseDefine
{
    public int ID;
    /// <summary>
    /// Percent chance used by CheckRate; the default of 100 becomes 10000, which passes every draw
    /// from 0 to 9999.
    /// </summary>
    public float rate = 100f;
    public List<AS_Modifier> alwaysModifierList = new List<AS_Modifier>();
    public List<AS_Modifier> turnModifierList = new List<AS_Modifier>();
    public List<AS_Modifier> sectionModifierList = new List<AS_Modifier>();
    public List<AS_Modifier> onceModifierList = new List<AS_Modifier>();

    public AS_AbilityApplyType applyType = AS_AbilityApplyType.ALWAYS;
    public abstract bool ConditionValid(AS_BattleCharacterBaseClass selfChar, AS_BattleCharacterBaseClass targetChar);

    /// <summary>
    /// Rate is kept to two decimals: rate 25 becomes 2500 and passes when the draw is at most 2500.
    /// </summary>
    public bool CheckRate()
    {
        int intRate = (int)(rate * 100f);
        int randomValue = Random.Range(0, 10000);
        return (intRate >= randomValue);
    }
}
