using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Replaces parts of the damage formula for one skill or ability (its "override" entry).
/// </summary>
public class AS_DamageOverride
{
    /// <summary>
    /// The entry's numbers by key (keys ignore case), e.g. { "element": 2, "power": 1.5 }; a key
    /// that is absent is not overridden.
    /// </summary>
    public Dictionary<string, float> values = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// A later key of the same name replaces the earlier one; a null entry leaves target as it is.
    /// </summary>
    public static void ParseDamageOverrideJSONObject(AS_DamageOverride target, JSONObject jsonObject)
    {
        if (target == null || jsonObject == null)
        {
            return;
        }

        foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
        {
            target.values[pair.Key] = (float)pair.Value.Number;
        }
    }
}
