using Boomlagoon.JSON;

/// <summary>
/// Replaces parts of the damage formula for one skill or ability (its "override" entry).
/// </summary>
public class AS_DamageOverride
{
    public static void ParseDamageOverrideJSONObject(AS_DamageOverride target, JSONObject jsonObject)
    {
        // TODO(shell): read the override entry; called while the skill and ability tables load, so it must not throw.
        return;
    }
}
