using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// The body effects of one character, with its effect file names (slots 1 and 2 are read from
/// and written to "effectFile1" and "effectFile2").
/// </summary>
public class AS_BattleBodyEffectList
{
    private string[] effectFile = { string.Empty, string.Empty, string.Empty };

    public List<AS_BattleBodyEffect> dataList = new List<AS_BattleBodyEffect>();

    public string GetEffectFile(int index)
    {
        return effectFile[index];
    }

    public void SetEffectFile(int index, string file)
    {
        effectFile[index] = file;
    }

    public void Reset()
    {
        dataList.Clear();
        for (int i = 0; i < effectFile.Length; i++)
        {
            effectFile[i] = string.Empty;
        }
    }

    /// <summary>
    /// The effects as the array the table reads back from "effect".
    /// </summary>
    public JSONArray BuildJSONObject()
    {
        JSONArray array = new JSONArray();
        foreach (AS_BattleBodyEffect effect in dataList)
        {
            array.Add(AS_BattleBodyEffectTable.Instance.BuildBodyEffectJSONObject(effect));
        }
        return array;
    }
}
