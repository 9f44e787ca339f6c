/// <summary>
/// Named string constants for ten achievements and one leaderboard, so calling code refers to each
/// entry by a C# name instead of repeating the literal. Being const, each value is copied into the
/// calling code at compile time, so changing one means recompiling its users.
/// </summary>
public static class GPGSIds
{
    public const string achievement_10000_coin_get = "ACHIEVEMENT_10000_COIN_GET_ID";
    public const string achievement_basketball_team_available = "ACHIEVEMENT_BASKETBALL_TEAM_AVAILABLE_ID";
    public const string leaderboard_jump_higher = "LEADERBOARD_JUMP_HIGHER_ID";
    public const string achievement_avengers_available = "ACHIEVEMENT_AVENGERS_AVAILABLE_ID";
    public const string achievement_first_150_m_reach = "ACHIEVEMENT_FIRST_150_M_REACH_ID";
    public const string achievement_20000_coin_get = "ACHIEVEMENT_20000_COIN_GET_ID";
    public const string achievement_first_200_m_reach = "ACHIEVEMENT_FIRST_200_M_REACH_ID";
    public const string achievement_football_team_available = "ACHIEVEMENT_FOOTBALL_TEAM_AVAILABLE_ID";
    public const string achievement_first_50_m_reach = "ACHIEVEMENT_FIRST_50_M_REACH_ID";
    public const string achievement_first_100_m_reach = "ACHIEVEMENT_FIRST_100_M_REACH_ID";
    public const string achievement_first_character_purchase = "ACHIEVEMENT_FIRST_CHARACTER_PURCHASE_ID";
}
