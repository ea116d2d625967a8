/*
 * Skill instance built from a source character and a skill define that stores the given addPower.
 */
using System;

[Serializable]
public class AS_TerrainSkillInstance : AS_SkillInstance
{
    public AS_TerrainSkillInstance(AS_BattleCharacterBaseClass _sourceChar, AS_SkillDefine _skillDefine, int _addPower)
        : base(_sourceChar, _skillDefine)
    {
        addPower = _addPower;
    }
}
