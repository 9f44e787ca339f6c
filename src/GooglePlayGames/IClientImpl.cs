/*
 * Internal platform hooks: building the native platform configuration, creating a token client,
 * and fetching player stats through a status-and-stats callback.
 */
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);
    }

    /// <summary>
    /// Progress for an id is reported, and the outcome comes back as a bool through callback.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
