/// <summary>
/// Declares the consumable item kinds and a static class of string identifiers for one leaderboard
/// and a set of achievements, each exposed as a compile-time constant.
/// </summary>
public enum ConsumableType
{
    /// <summary>
    /// With no explicit values, HealthPotion is 0 and HastePotion is 1, so inserting a member above
    /// another shifts the numeric value of every member after it.
    /// </summary>
    HealthPotion,
    HastePotion,
}

/// <summary>
/// Because these are const fields, their values are copied into each referencing assembly at
/// compile time, so a changed value only takes effect once callers are recompiled.
/// </summary>
public static class DSConstants
{
    /// <summary>
    /// The only leaderboard identifier here; every other constant is an achievement identifier.
    /// </summary>
    public const string leaderboard_highest_damage_ever = "LEADERBOARD_HIGHEST_DAMAGE_EVER_ID";
    /// <summary>
    /// Each value is its field name upper-cased with an _ID suffix, as achievement_chain_mail gives
    /// ACHIEVEMENT_CHAIN_MAIL_ID.
    /// </summary>
    public const string achievement_chain_mail = "ACHIEVEMENT_CHAIN_MAIL_ID";
    public const string achievement_forest_conqueror = "ACHIEVEMENT_FOREST_CONQUEROR_ID";
    public const string achievement_desert_conqueror = "ACHIEVEMENT_DESERT_CONQUEROR_ID";
    public const string achievement_endurance_i = "ACHIEVEMENT_ENDURANCE_I_ID";
    public const string achievement_new_adventure = "ACHIEVEMENT_NEW_ADVENTURE_ID";
    public const string achievement_defense_orb_gatherer = "ACHIEVEMENT_DEFENSE_ORB_GATHERER_ID";
    public const string achievement_training_starts = "ACHIEVEMENT_TRAINING_STARTS_ID";
    public const string achievement_health_orbs = "ACHIEVEMENT_HEALTH_ORBS_ID";
    public const string achievement_sharpened_knife = "ACHIEVEMENT_SHARPENED_KNIFE_ID";
    public const string achievement_health_orb_gatherer = "ACHIEVEMENT_HEALTH_ORB_GATHERER_ID";
    public const string achievement_health_orb_collector = "ACHIEVEMENT_HEALTH_ORB_COLLECTOR_ID";
    /// <summary>
    /// Pairs with achievement_endurance_i as a second tier under the same name.
    /// </summary>
    public const string achievement_endurance_ii = "ACHIEVEMENT_ENDURANCE_II_ID";
    public const string achievement_attack_orb_gatherer = "ACHIEVEMENT_ATTACK_ORB_GATHERER_ID";
    public const string achievement_defense_orbs = "ACHIEVEMENT_DEFENSE_ORBS_ID";
    public const string achievement_claymore = "ACHIEVEMENT_CLAYMORE_ID";
    public const string achievement_attack_orbs = "ACHIEVEMENT_ATTACK_ORBS_ID";
    public const string achievement_master_adventurer = "ACHIEVEMENT_MASTER_ADVENTURER_ID";
    public const string achievement_attack_orb_collector = "ACHIEVEMENT_ATTACK_ORB_COLLECTOR_ID";
    public const string achievement_leather_armor = "ACHIEVEMENT_LEATHER_ARMOR_ID";
    public const string achievement_amateur_adventurer = "ACHIEVEMENT_AMATEUR_ADVENTURER_ID";
    public const string achievement_defense_orb_collector = "ACHIEVEMENT_DEFENSE_ORB_COLLECTOR_ID";
    public const string achievement_noob_no_more = "ACHIEVEMENT_NOOB_NO_MORE_ID";
    public const string achievement_first_3_stars = "ACHIEVEMENT_FIRST_3_STARS_ID";
}
