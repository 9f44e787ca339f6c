/*
 * Runs a full session through Game from start-up. After 300 frames the lobby shows the default
 * 3000 coins, a zero best and the start and character buttons. Clicking start and then tapping the
 * left half launches a run upward and marks the tutorial as shown.
 */
using Xunit;

public class HostTests
{
    [Fact]
    public void StartReachesTheLobbyAndTheFirstTapLaunches()
    {
        using (Game game = new Game())
        {
            game.Run("frames 300");
            string lobby = game.Show();
            Assert.Contains("scene: InGame", lobby);
            Assert.Contains("status: LOBBY", lobby);
            Assert.Contains("coins: 3000  best: 0", lobby);
            Assert.Contains("StartButtonLabel: TAP TO START", lobby);
            Assert.Matches("buttons: StartButton .*CharacterButton", lobby);

            game.Run("click StartButton", "tap 100 640", "frames 30");
            Assert.Equal(GAME_STATUS.PLAY, Game.Stage._gameStatus);
            Assert.Equal(DIRECTION.UP, Game.Stage._player._direction);
            Assert.True(Game.Stage._currentDistance > 0);
            Assert.True(Game.Data._tutorialShow);
        }
    }
}
