/*
 * Exercises gameplay through the Game harness. Each test builds a lobby with Lobby, feeds it
 * scripted commands such as frames, taps, clicks and focus changes, and then inspects the static
 * Game.Stage, Game.Data and the managers returned by Game.Get. The helpers read the player
 * position and game status, count active components, and list the four module heights. Put moves a
 * module object that still sits well above the player into its path, so a collision can be staged
 * without waiting for the level to bring one. Tests that check persistence open a second Game on
 * the first one's Folder after the first is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Kind = CoroutineMgr.KIND;

public class RunTests
{
	static StageManager Stage => Game.Stage;
	static CPlayer Player => Stage._player;
	static Vector3 At => Player._transform.position;
	static GAME_STATUS Status => Stage._gameStatus;
	static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();
	/// <summary>
	/// Only objects active in the hierarchy count, so pooled objects that were returned and
	/// deactivated are left out.
	/// </summary>
	static int Count<T>() where T : Component => Engine.Objects.Count(o => o.activeInHierarchy && o.GetComponent<T>() != null);
	/// <summary>
	/// Joins the y positions of Module0 to Module3 with spaces, giving strings such as "20 60 100
	/// 140" that the module tests compare against.
	/// </summary>
	static string Modules() => string.Join(" ", Enumerable.Range(0, 4).Select(i => GameObject.Find("Module" + i).transform.position.y));
	/// <summary>
	/// Strips carriage returns so expectations written with \n match the shown text whatever the
	/// line ending.
	/// </summary>
	static string Shown(Game game) => game.Show().Replace("\r", "");

	// Moves an object of the modules from high above into the player's way, at (x, y) from it.
	static T Put<T>(float x, float y, POOL_NAME? kind = null) where T : CObject
	{
		// Takes the first active T more than 20 units above the player, so an object already near
		// or below the player is never picked. When kind is given, the candidate is cast to CItem
		// and its pool name must match. First throws if nothing qualifies.
		T obj = Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>())
			.First(c => c != null && c._transform.position.y > At.y + 20f && (kind == null || (c as CItem)._poolName == kind));
		// The offset is from the player's current position, so y values of 2 to 6 place the object
		// a few units ahead while it rises.
		obj._transform.position = At + new Vector3(x, y, 0f);
		return obj;
	}

	static void Until(Game game, Func<bool> done)
	{
		// Steps one frame at a time, up to 1500 frames, and stops early once done holds. The final
		// assertion fails the test if the limit runs out first.
		for (int i = 0; i < 1500 && !done(); i++)
			game.Run("frames 1");
		Assert.True(done());
	}

	static Game Lobby(string folder = null, bool tutorialSeen = true)
	{
		// A null folder gives a fresh save. The 300 frames are enough to reach the lobby before
		// any command is sent.
		Game game = new Game(folder);
		game.Run("frames 300");
		// Marking the tutorial as seen by default spares most tests the tutorial step.
		if (tutorialSeen)
			Game.Data.SetTutorialShow(true);
		return game;
	}

	[Fact]
	public void LobbyLayoutBestMarkerMusicAndSignIn()
	{
		string folder;
		using (Game game = Lobby(null, false))
		{
			// On a fresh save the best-distance anchor sits at -144 and there is no BestJump
			// marker. The banner counts as up when "banner shown" comes after "banner hidden" in
			// the log.
			Assert.Equal(-144, Game.Get<PosManager>()._bestDistance.topAnchor.absolute);
			Assert.True(game.Log.LastIndexOf("banner shown") > game.Log.LastIndexOf("banner hidden"));
			Assert.True(Game.Get<SoundManager>()._bgmSource.isPlaying);
			Assert.True(Social.localUser.authenticated && Game.Get<GameManager>()._canAdmob);
			Assert.Null(Find<BestJump>());
			Game.Data.SetBestDistance(42);
			Game.Data.SetNoBanner(true);
			// The values are saved explicitly before disposal so that the second Game can read
			// them from the folder.
			Game.Get<GameManager>().SavePlayInfo();
			folder = game.Folder;
		}
		using Game later = Lobby(folder);
		// With the banner removed, the anchor rises by 100, from -144 to -44. The BestJump marker
		// stands at y 42, the saved best distance.
		Assert.Equal(-44, Game.Get<PosManager>()._bestDistance.topAnchor.absolute);
		Assert.True(later.Log.LastIndexOf("banner hidden") > later.Log.LastIndexOf("banner shown"));
		Assert.Equal(42f, Find<BestJump>()._transform.position.y);
	}

	[Fact]
	public void RunLaunchesSteersRecyclesModulesCollectsAndRejumps()
	{
		string folder;
		using (Game game = Lobby(null, false))
		{
			game.Run("click StartButton");
			Assert.Equal(GAME_STATUS.PLAY, Status);
			// The first run on a fresh save shows the tutorial. The first tap clears it and also
			// steers the player left, below x -1.
			Assert.Contains("TutorialLabel", game.Show());
			game.Run("frames 1", "tap 100 640", "frames 30");
			Assert.DoesNotContain("TutorialLabel", game.Show());
			Assert.Contains("DistanceLabel: " + Stage._currentDistance + "m", game.Show());
			Assert.True(Stage._currentDistance > 5 && At.x < -1f);
			// While the player rises, the camera zooms out past size 8 and its mover climbs above
			// y 5.
			Assert.True(Stage._mainCamera.orthographicSize > 8f && Stage._cameraMove._transform.position.y > 5f);
			float x = At.x;
			game.Run("tap 600 640", "frames 5");
			Assert.True(At.x > x);
			// Three hundred more frames end the run, and its 16 m is saved as the best.
			game.Run("frames 300");
			Assert.Equal(16, Game.Data._bestDistance);
			folder = game.Folder;
		}
		// Later runs launch at once; sixteen centred landings' worth of speed carry the jump past
		// 80 m, where the lowest module moves to the top, and the fall brings it back.
		using Game later = Lobby(folder, false);
		later.Run("click StartButton");
		Assert.Equal(DIRECTION.UP, Player._direction);
		later.Run("frames 10");
		for (int i = 0; i < 16; i++)
			Game.Get<TouchManager>().AutoJump(0);
		// Records each distinct module layout as it appears. The wait ends once three layouts have
		// been seen and the player is rising again.
		List<string> modules = new List<string>();
		Until(later, () =>
		{
			if (modules.LastOrDefault() != Modules())
				modules.Add(Modules());
			return modules.Count == 3 && Player._direction == DIRECTION.UP;
		});
		// Only Module0 moves: from 20 up to 180, which is 40 above Module3 at 140, and back to 20.
		Assert.Equal(new[] { "20 60 100 140", "180 60 100 140", "20 60 100 140" }, modules);
		Assert.Equal(42f, Game.Get<TouchManager>()._speed);
		// A centred landing grades as perfect. A new best shows its label directly after the run
		// coin count.
		Assert.Equal("perfect", Game.Get<IngameUIController>()._goodSpr.spriteName);
		Assert.True(Stage._coin > 0);
		Assert.Contains("RunCoinLabel: " + Stage._coin + "\n  BestShowLabel: NEW BEST!", Shown(later));
	}

	[Fact]
	public void MagnetPullsCoinsShieldTakesOneHit()
	{
		using Game game = Lobby();
		game.Run("click StartButton", "frames 10");
		// Going upward, the magnet sits at 2, the shield at 3, the coin at 5 (1.5 to the side) and
		// the bird at 6. Both items are picked up before the bird, so the shield takes the hit.
		Put<CItem>(0f, 2f, POOL_NAME.MAGNETIC);
		CCoin coin = Put<CCoin>(1.5f, 5f);
		Put<CItem>(0f, 3f, POOL_NAME.SHIELD);
		Put<CBird>(0f, 6f);
		game.Run("frames 25");
		// After 25 frames the magnet effect is on, the shield is spent and shows its off effect,
		// and the run goes on.
		Assert.Equal(POOL_NAME.MAGNETICEFF, Find<ItemEff>()._poolName);
		Assert.True(Status == GAME_STATUS.PLAY && !Player.GetComponentInChildren<Shield>()._isActive);
		Assert.True(Count<ShieldOffEff>() > 0);
		game.Run("frames 40");
		// The coin, 1.5 units off the player's line, is pulled onto the player and counted once.
		Assert.Equal(1, Stage._coin);
		Assert.True(Vector3.Distance(coin._transform.position, At) < 1f);
		// The same bird, met again on the way down, finds no shield.
		Until(game, () => Status != GAME_STATUS.PLAY);
		Assert.Equal(DIRECTION.DOWN, Player._direction);
		// Once the run ends, all item effects are gone and exactly one magnet off effect remains.
		Assert.True(Count<ItemEff>() == 0 && Count<MagneticOffEff>() == 1);
		// A shield ended while its last second blinks leaves the effect shown for the next one.
		Shield shield = Player.GetComponentInChildren<Shield>();
		shield.SetActive(1f);
		Renderer glow = Find<ItemEff>()._particle.GetComponent<Renderer>();
		game.Run("frames 8");
		// With one second left the effect blinks, and within 8 frames its renderer is off.
		Assert.False(glow.enabled);
		shield.End();
		shield.SetActive(5f);
		Assert.True(glow.enabled);
	}

	[Fact]
	public void GameOverResultRetryHomeAndReview()
	{
		string folder, saved;
		using (Game game = Lobby())
		{
			// Character 4 is chosen and the player is rebuilt with it before the run. The test
			// expects that character's 1.2 coin factor in the payout below.
			Game.Data.SetCharacterId(4);
			Stage.InitPlayer();
			game.Run("click StartButton", "frames 10");
			// Five coins stacked from y 2 to 6 above the player are collected on the way up.
			for (int i = 0; i < 5; i++)
				Put<CCoin>(0f, 2f + i);
			game.Run("frames 20", "tap 100 640");
			Until(game, () => Status != GAME_STATUS.PLAY);
			// The run stops in RESULT with one Hit and no Warning, and the camera is away from (0,
			// 4, 0).
			Assert.True(Status == GAME_STATUS.RESULT && Count<Hit>() == 1 && Count<Warning>() == 0);
			Assert.NotEqual(new Vector3(0f, 4f, 0f), Stage._mainCamera.transform.localPosition);
			game.Run("frames 1");
			Assert.Equal(GAME_STATUS.END, Status);
			// On the frame after RESULT the status turns to END and pays out. For example, 5 run
			// coins give (int)(5 * 1.2) = 6, added to the starting 3000.
			int earned = (int)(Stage._coin * 1.2f);
			Assert.True(earned > Stage._coin && Game.Data._coin == 3000 + earned);
			Assert.Equal(Stage._currentBestDistance, Game.Data._bestDistance);
			Assert.Contains("ResultDistanceLabel: " + Game.Data._bestDistance + "m\n  ResultCoinLabel: " + earned, Shown(game));
			Assert.Contains("AdsLabel", game.Show());
			game.Run("click AdsCloseButton", "click RetryButton");
			// A retry clears run coins, distance and the coin label, and advances the review count
			// to 1.
			Assert.True(Status == GAME_STATUS.PLAY && Stage._coin == 0 && Stage._currentDistance == 0);
			Assert.Equal("0", Game.Get<IngameUIController>()._coinLabel.text);
			Assert.Equal(1, Game.Get<GameManager>()._reviewCount);
			for (int run = 2; run <= 4; run++)
			{
				// Each run ends after one right and one left tap. The fourth result shows the
				// review popup instead of the ad popup.
				game.Run("tap 600 640", "frames 1", "tap 100 640", "frames 400");
				Assert.Equal(run == 4, Game.Get<UIReview>()._popup.activeSelf);
				Assert.Equal(run < 4, game.Show().Contains("AdsLabel"));
				if (run < 4)
					game.Run("click AdsCloseButton", "click RetryButton");
			}
			game.Run("click ReviewLaterButton", "click HomeButton", "frames 1");
			Assert.Equal(GAME_STATUS.LOBBY, Status);
			Assert.Contains("StartButtonLabel", game.Show());
			// The fourth line of the shown text is kept and compared after a restart, to show that
			// it was saved.
			saved = game.Show().Split('\n')[3];
			folder = game.Folder;
		}
		using Game later = Lobby(folder);
		Assert.Equal(saved, later.Show().Split('\n')[3]);
	}

	[Fact]
	public void PauseResumeBackAndHomeFromPause()
	{
		using Game game = Lobby(null, false);
		Game.Data.SetBestDistance(12);
		// Losing focus during a run pauses the game and stops time. Back on the pause screen
		// resumes it.
		game.Run("click StartButton", "frames 1", "focus off");
		Assert.True(Status == GAME_STATUS.PAUSE && Time.timeScale == 0f);
		Assert.Contains("PauseLabel", game.Show());
		game.Run("focus on", "back");
		Assert.True(Status == GAME_STATUS.PLAY && Time.timeScale == 1f);
		// Going home from pause returns to the lobby without showing the tutorial again.
		game.Run("focus off", "click PauseHomeButton", "frames 1");
		Assert.Equal(GAME_STATUS.LOBBY, Status);
		Assert.DoesNotContain("TutorialLabel", game.Show());

		// With a best of 12, sixty frames of rise pass it, so NEW BEST! shows just above the pause
		// label.
		game.Run("click StartButton", "frames 1", "tap 600 640", "frames 60", "click PauseButton");
		float y = At.y;
		game.Run("frames 10");
		// While paused, ten frames leave the player exactly where it was.
		Assert.True(Status == GAME_STATUS.PAUSE && Time.timeScale == 0f && At.y == y);
		Assert.Contains("NEW BEST!\n  PauseLabel", Shown(game));
		game.Run("click ResumeButton", "frames 1");
		Assert.True(Status == GAME_STATUS.PLAY && Time.timeScale == 1f && At.y != y);
		game.Run("click PauseButton", "click PauseHomeButton", "frames 1");
		Assert.True(Status == GAME_STATUS.LOBBY && Time.timeScale == 1f);
		Assert.Contains("StartButtonLabel", game.Show());
		// Going home from pause skips the result screen. The next run starts without the previous
		// run's NEW BEST!.
		Assert.DoesNotContain("ResultDistanceLabel", game.Show());
		game.Run("click StartButton", "frames 1");
		Assert.DoesNotContain("NEW BEST!", game.Show());
	}

	[Fact]
	public void AddInfoKeepsCellsHurdleRowsAndLanes()
	{
		using Game game = Lobby();
		// Covers every width from 3 to 11 and every coin pattern.
		for (int width = 3; width < 12; width++)
		{
			for (COIN_PATTERN pattern = 0; pattern < COIN_PATTERN.SIZE; pattern++)
			{
				// At top index 4 the rows hold 160 to 199 m: the table's 175 m (3 birds) and 195 m (2).
				MODULE_ITEM layout = Game.Get<ModuleManager>().AddInfo(pattern, 3, 0, 4, width);
				foreach (KeyValuePair<int, ITEM_INFO> pair in layout._info)
				{
					// Items sit on 2*width+1 lanes spaced 1.8 apart and centred on x 0. For width
					// 3, an x of 1.8 rounds to 1 and becomes lane 4.
					int lane = Mathf.RoundToInt(pair.Value._x / 1.8f) + width;
					Assert.InRange(lane, 0, 2 * width);
					Assert.InRange(pair.Value._y, 0f, 39f);
					// The key is row * lanes + lane. For example, width 3, y 15 and lane 4 give 15
					// * 7 + 4 = 109.
					Assert.Equal(pair.Key, (int)pair.Value._y * (2 * width + 1) + lane);
				}
				// Rows count up from the bottom of the 40 m block, so 175 m is row 15 and 195 m is
				// row 35.
				Assert.Equal(new[] { 15, 15, 15, 35, 35 }, layout._info.Values.Where(i => i._kind == ITEM_KIND.HUDLE).Select(i => (int)i._y).OrderBy(y => y));
				Assert.Contains(layout._info.Values, i => i._kind == ITEM_KIND.COIN);
			}
		}
	}

	[Fact]
	public void CheckModuleRingsAndRefusesBelowFirstSet()
	{
		using Game game = Lobby();
		Transform first = GameObject.Find("Module0").transform;
		// Lists the local positions of Module0's active children, leaving out skip, sorted so that
		// child order does not matter.
		Func<Transform, string> items = skip => string.Join(" ", first.Cast<Transform>().Where(t => t.gameObject.activeSelf && t != skip).Select(t => t.localPosition.ToString()).OrderBy(s => s));
		string layout = items(null);
		// UP moves the lowest module 160 above its current height. DOWN moves the top one back
		// below, and does nothing when the modules are already at the bottom. Module0 keeps its
		// first contents only while it sits at 20.
		DIRECTION[] moves = { DIRECTION.DOWN, DIRECTION.UP, DIRECTION.UP, DIRECTION.DOWN, DIRECTION.DOWN, DIRECTION.DOWN };
		string[] rings = { "20 60 100 140", "180 60 100 140", "180 220 100 140", "180 60 100 140", "20 60 100 140", "20 60 100 140" };
		for (int i = 0; i < moves.Length; i++)
		{
			Game.Get<ModuleManager>().CheckModule(moves[i]);
			Assert.Equal(rings[i], Modules());
			Assert.Equal(rings[i].StartsWith("20 "), layout == items(null));
		}
		// Up again after coming down: a coin eaten at the new top stays eaten when a later move
		// down rebuilds that module.
		Game.Get<ModuleManager>().CheckModule(DIRECTION.UP);
		CCoin coin = first.GetComponentInChildren<CCoin>();
		coin.Eat();
		// kept leaves out the eaten coin, so the final equality shows that the coin stays inactive
		// after the rebuild.
		string kept = items(coin._transform);
		for (int i = 0; i < 4; i++)
			Game.Get<ModuleManager>().CheckModule(DIRECTION.UP);
		Game.Get<ModuleManager>().CheckModule(DIRECTION.DOWN);
		Assert.Equal(kept, items(null));
	}

	[Fact]
	public void AchievementsUnlockOnceAtThresholds()
	{
		using Game game = Lobby();
		PlayData data = Game.Data;
		// Achievements 1 to 4 unlock at 50 times their id and stay locked one below it; for
		// example, id 3 stays locked at 149 and unlocks at 150. Ids 5 and 6 stay locked after
		// SetCoin(9999) and unlock after a following SetCoin(1).
		for (int id = 1; id <= 6; id++)
		{
			if (id <= 4)
				data.UpdateAchieve(id, id * 50 - 1);
			else
				data.SetCoin(9999);
			Assert.False(data._achieveData[id]);
			if (id <= 4)
				data.UpdateAchieve(id, id * 50);
			else
				data.SetCoin(1);
			Assert.True(data._achieveData[id]);
		}
		// After SetOwnCharacter(id) the test counts id + 1 characters owned. Achievements 7, 8 and
		// 9 unlock at 5, 11 and 30 owned, so id 4 unlocks 7.
		int[] owned = { 5, 11, 30 };
		for (int id = 1; id < 30; id++)
		{
			data.SetOwnCharacter(id);
			for (int achieve = 7; achieve <= 9; achieve++)
			{
				data.UpdateAchieve((ACHIEVE)achieve);
				Assert.Equal(id + 1 >= owned[achieve - 7], data._achieveData[achieve]);
			}
		}
		// Repeated updates of unlocked achievements must still log each id in _googleAchieveIds
		// only once, at 100.
		data.UpdateAchieve(ACHIEVE.GAMBLE);
		data.UpdateAchieve(4, 500);
		foreach (string id in Game.Get<SocialManager>()._googleAchieveIds)
			Assert.Single(game.Log.Split('\n'), line => line.Trim() == "Social.ReportProgress " + id + " 100");
	}

	[Fact]
	public void AutoJumpBonusAndGradeBands()
	{
		using Game game = Lobby();
		TouchManager touch = Game.Get<TouchManager>();
		// Successive calls for zones 0, 1 and 2 give 26, 26.8 and 27.3, so zone 1 adds 0.8 and
		// zone 2 adds 0.5.
		float[] speeds = { 26f, 26.8f, 27.3f };
		for (int zone = 0; zone < 3; zone++)
		{
			touch.AutoJump(zone);
			Assert.Equal(speeds[zone], touch._speed, 3);
		}
		// In these samples, y 1.7 and -1.4 grade F, -1.2 and 0.6 grade SS, and 0.8 and 1.5 grade
		// D. F leaves _time unchanged, SS adds 0.1, and D subtracts 0.1 down to a floor of 0.1.
		float[] heights = { 1.7f, -1.4f, -1.2f, 0.6f, 0.8f, 1.5f, 1.5f, 1.5f, 1.5f, 1.5f };
		string[] grades = "F F SS SS D D D D D D".Split(' ');
		float[] times = { 0.4f, 0.4f, 0.5f, 0.6f, 0.5f, 0.4f, 0.3f, 0.2f, 0.1f, 0.1f };
		for (int i = 0; i < heights.Length; i++)
		{
			Player._transform.position = new Vector3(0f, heights[i], 0f);
			Assert.Equal(grades[i], touch.GetGrade().ToString());
			Assert.Equal(times[i], touch._time, 3);
		}
	}

	/// <summary>
	/// Builds a property that carries a single effect kind and value for Init to apply.
	/// </summary>
	static PLAYER_PROPERTY Effect(EFFECT_KIND kind, float value) => new PLAYER_PROPERTY { _effectKind = kind, _effectValue = value };

	[Fact]
	public void PlayerInitAppliesOneEffectKind()
	{
		using Game game = Lobby();
		CircleCollider2D magnet = Player.GetComponentInChildren<Magnetic>().GetComponent<CircleCollider2D>();
		Transform trampoline = GameObject.Find("Trampoline").transform;
		// Each Init drops the previous effect. COIN 20 gives a coin percent of 1.2. MAG_RANGE then
		// sets the radius to 3 and resets the percent to 1, and TRAMPOLINE_SIZE scales the
		// trampoline while the radius returns to 2.
		Player.Init(Effect(EFFECT_KIND.COIN, 20f));
		Assert.Equal(1.2f, Player._coinPercent, 3);
		Player.Init(Effect(EFFECT_KIND.MAG_RANGE, 3f));
		Assert.True(magnet.radius == 3f && Player._coinPercent == 1f);
		Player.Init(Effect(EFFECT_KIND.TRAMPOLINE_SIZE, 1.3f));
		Assert.True(Mathf.Approximately(trampoline.localScale.x, 1.3f) && magnet.radius == 2f);
		// The lobby player still picks up what it touches: seven seconds of each power-up.
		Player.Init(Effect(EFFECT_KIND.MAG_TIME, 2f));
		Put<CItem>(0f, 0f, POOL_NAME.MAGNETIC);
		game.Run("frames 1");
		Player.Init(Effect(EFFECT_KIND.SHIELD, 2f));
		Put<CItem>(0f, 0f, POOL_NAME.SHIELD);
		game.Run("frames 400");
		// The trampoline is back at scale 1 because the SHIELD Init replaced the size effect. Both
		// item effects are still running at this point.
		Assert.True(trampoline.localScale.x == 1f && Count<ItemEff>() == 2);
		game.Run("frames 30");
		Assert.True(Count<ItemEff>() == 0 && Count<MagneticOffEff>() == 1 && Count<ShieldOffEff>() == 1);
		// A wider trampoline moves its Left and Right, so a landing at x 2 goes on.
		Player.Init(Effect(EFFECT_KIND.TRAMPOLINE_SIZE, 1.3f));
		// Right after start, a tap on the right side lands the player near x 2 on the widened
		// trampoline, and the player keeps bouncing.
		game.Run("click StartButton", "frames 148", "tap 600 640", "frames 40");
		Assert.True(Status == GAME_STATUS.PLAY && Player._direction == DIRECTION.UP);
		Assert.InRange(At.x, 1.9f, 2.3f);
	}

	[Fact]
	public void CaptureScreenCompletesAFrameLater()
	{
		using Game game = Lobby();
		Stage.CaptureScreen();
		game.Run("frames 1");
		// One frame after the request, the 360 by 640 texture exists but the flag is still false.
		// It turns true a frame later.
		Assert.False(Stage._screenShotComplete);
		Assert.True(Stage._screenShot.mainTexture.width == 360 && Stage._screenShot.mainTexture.height == 640);
		game.Run("frames 1");
		Assert.True(Stage._screenShotComplete);
	}

	[Fact]
	public void TapInARunShowsFeedBackThenReturnsItAfterAFifth()
	{
		using Game game = Lobby();
		game.Run("click StartButton", "tap 460 740");
		FeedBackObject feedback = Find<FeedBackObject>();
		// The screen tap at (460, 740) places the feedback at (100, 100) under FeedBackUI. It
		// stays for 11 frames and is deactivated and detached on the twelfth.
		Assert.True(Vector3.Distance(new Vector3(100f, 100f, 0f), feedback._transform.position) < 0.01f);
		Assert.Equal(Find<FeedBackUI>().transform, feedback._transform.parent);
		game.Run("frames 11");
		Assert.True(feedback.gameObject.activeSelf);
		game.Run("frames 1");
		Assert.True(!feedback.gameObject.activeSelf && feedback._transform.parent == null);
	}

	/// <summary>
	/// Never finishes, and logs its name on each step, so the log shows which coroutines stepped
	/// and in what order.
	/// </summary>
	static IEnumerator Counting(List<string> log, string name)
	{
		while (true)
		{
			log.Add(name);
			yield return null;
		}
	}

	[Fact]
	public void CoroutineMgrRemoveAndWaitPerKind()
	{
		using Game game = Lobby();
		CoroutineMgr manager = Game.Get<CoroutineMgr>();
		Kind alpha = Kind.co_UIDraggablePanel2_Alpha;
		List<string> log = new List<string>();
		// A and B use different kinds. C takes alpha, and D, started with WAIT, queues behind it
		// under the same index. Each coroutine logs its first step when started, and in the frame
		// only B and C step again.
		manager.RunCoroutine(Kind.co_UIDraggablePanel2_Smooth, Counting(log, "A"));
		manager.RunCoroutine(Kind.co_UIDraggablePanel2_Smooth2, Counting(log, "B"));
		CoroutineInfo c = manager.RunCoroutine(alpha, Counting(log, "C"), CoroutineMgr.RUN_KIND.WAIT);
		Assert.Equal(c.Index, manager.RunCoroutine(alpha, Counting(log, "D"), CoroutineMgr.RUN_KIND.WAIT).Index);
		game.Run("frames 1");
		Assert.Equal("A B C B C", string.Join(" ", log));
		// The count for alpha covers the running C and the waiting D.
		Assert.Equal(2, manager.GetRemainCountOrRemove(alpha));
		log.Clear();
		// Finishing C through resultCoroutine starts D at once. Passing true then removes the
		// remaining one, leaving zero.
		manager.resultCoroutine(c);
		Assert.Equal("D", string.Join(" ", log));
		Assert.Equal(1, manager.GetRemainCountOrRemove(alpha, true));
		Assert.Equal(0, manager.GetRemainCountOrRemove(alpha));
		log.Clear();
		game.Run("frames 1");
		// After the removal D no longer steps, while B and C still do.
		Assert.Equal("B C", string.Join(" ", log));
		// A REMOVE while one runs and another waits drops both and starts the new one.
		manager.RunCoroutine(alpha, Counting(log, "E"), CoroutineMgr.RUN_KIND.WAIT);
		manager.RunCoroutine(alpha, Counting(log, "F"), CoroutineMgr.RUN_KIND.WAIT);
		log.Clear();
		manager.RunCoroutine(alpha, Counting(log, "G"));
		Assert.Equal(1, manager.GetRemainCountOrRemove(alpha));
		game.Run("frames 1");
		// G logs its first step when started, and in the frame B, C and G step.
		Assert.Equal("G B C G", string.Join(" ", log));
	}
}
