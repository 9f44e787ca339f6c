using UnityEngine;
using System;

/// <summary>
/// Sign-in, achievements and the leaderboard of the platform's games service.
/// </summary>
public class SocialManager : SingletonMonoBehaviour<SocialManager>
{
    /// <summary>
    /// In the order of PlayData.UpdateAchieve's ids 0 to 9.
    /// </summary>
    public readonly string[] _googleAchieveIds = new string[]
    {
        GPGSIds.achievement_first_character_purchase,
        GPGSIds.achievement_first_50_m_reach,
        GPGSIds.achievement_first_100_m_reach,
        GPGSIds.achievement_first_150_m_reach,
        GPGSIds.achievement_first_200_m_reach,
        GPGSIds.achievement_10000_coin_get,
        GPGSIds.achievement_20000_coin_get,
        GPGSIds.achievement_basketball_team_available,
        GPGSIds.achievement_football_team_available,
        GPGSIds.achievement_avengers_available,
    };

    public void SignIn(Action<bool> callback)
    {
        Social.localUser.Authenticate(callback);
    }

    public void UnlockAchievement(int id, Action<bool> callback)
    {
        Social.ReportProgress(_googleAchieveIds[id], 100.0, callback);
    }

    /// <summary>
    /// The board shows the saved best distance, so it is reported before the board opens.
    /// </summary>
    public void ShowLeaderBoard()
    {
        Social.ReportScore(SingletonMonoBehaviour<GameManager>.Instance._playData._bestDistance, GPGSIds.leaderboard_jump_higher, delegate (bool value)
        {
            Social.ShowLeaderboardUI();
        });
    }

    public void ShowAchivement()
    {
        Social.ShowAchievementsUI();
    }
}
