// Game scene (J7 to J17), reached from the title's start button as the game itself gets there.
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class GameTests : Play
{
    /// <summary>
    /// Reads the list from StoneController on every access, so indexes follow the current bridge
    /// after stones are destroyed and respawned.
    /// </summary>
    private static List<GameObject> Stones { get { return Get<StoneController>("Stones").GetStones; } }

    [Fact]
    public void GameSetsUpTheSelectedMapSkinStonesAndFigures()
    {
        // The lambda runs before the scene starts, so the scene reads these preferences when it
        // sets up.
        OpenGame(() =>
        {
            PlayerPrefs.SetString("selectedMap", "Ruin");
            PlayerPrefs.SetString("selectedChara", "Adventurer");
            PlayerPrefs.SetFloat("Ruin", 10);
            PlayerPrefs.SetFloat("totalDistance", 42);
            PlayerPrefs.SetFloat("bestDistance", 12);
        });

        Find("Ruin(Clone)");
        Assert.Equal("Adventurer", Get<SkeletonAnimation>("Player").skeleton.skin);
        Assert.Equal("Player", Find("Water_Effect_Ruin(Clone)").transform.parentT.gameObject.name);
        Assert.Equal(20, Stones.Count);
        // The first stone sits at x 7.2, the player's start x. Each later stone lies further
        // toward negative x, so previous minus current gives a positive gap.
        Assert.Equal(7.2f, Stones[0].transform.position.x);
        for (int i = 1; i < 20; i++)
        {
            float gap = Stones[i - 1].transform.position.x - Stones[i].transform.position.x;
            Assert.InRange(gap, 2.26f, 4f);
        }
        foreach (string hidden in new[] { "GameOverScreen", "Retry_en(Clone)", "ToTitle_en(Clone)", "RewardAD_en(Clone)", "RewardADUsed_en(Clone)", "Exit", "BlockScreen" })
        {
            Assert.False(Find(hidden).activeInHierarchy, hidden);
        }
        Assert.Equal(new[] { "0m", "42m", "12m", "10m" }, new[] { "Distance", "TotalDistance", "BestDistance", "MapBestDistance" }.Select(Text));
        // The map's best marker lies that many meters left of the start: 7.2 - 10 = -2.8.
        Assert.Equal(7.2f - 10, Find("BestDistancePoint_Ruin(Clone)").transform.position.x, 3);
        // The banner must be logged right after scene 2 loads, not merely somewhere in the log.
        Assert.Equal("ad: banner fullx45 shown", Host.Log[Host.Log.IndexOf("scene 2 loaded") + 1]);
    }

    [Fact]
    public void HoldingChargesAndLiftingJumps()
    {
        OpenGame();
        // Two taps on SE turn it off and back on. Taps on UI buttons must not make the player
        // jump.
        Run("click SE");
        Run("click SE");
        Assert.Equal(7.2f, Player.position.x);

        Slider slider = Get<Slider>("Slider");
        Rigidbody2D body = Get<Rigidbody2D>("Player");
        Host.fingerDown = true;
        Run("frames 10");
        Assert.True(slider.gameObject.activeSelf);
        Assert.Equal(280, slider.value);
        Run("touch 0");
        // Launch speed is the slider value times 0.02 over mass, equal left and up. For example,
        // 280 * 0.02 = 5.6, then divided by mass.
        Assert.Equal(-280 * 0.02f / body.mass, body.velocity.x, 4);
        Assert.Equal(280 * 0.02f / body.mass, body.velocity.y, 4);
        Assert.Equal("jump1", Get<SkeletonAnimation>("Player").AnimationName);
        Assert.False(slider.gameObject.activeSelf);

        // 공중에서 두 번째 점프: 프레임마다 16의 보너스가 위로 더해진다
        Host.fingerDown = true;
        Run("frames 20");
        float up = body.velocity.y;
        Run("touch 0");
        // This adds one frame of gravity, 9.81 / 60, then the 360 charge plus 20 frames of bonus,
        // 320. So 680 * 0.02 = 13.6, over mass.
        Assert.Equal(up - 9.81f / 60 + (360 + 320) * 0.02f / body.mass, body.velocity.y, 4);
        Assert.Equal("jump2", Get<SkeletonAnimation>("Player").AnimationName);
        Assert.Equal(new[] { "two-stepJump" }, Get<Animator>("JumpEffect").triggers);
    }

    [Fact]
    public void LandingOnTheNextStoneScoresOnce()
    {
        OpenGame();
        GameObject stone = Stones[1];
        Hop();

        // Distance is how far left of x 7.2 the player stands, shown rounded to whole meters.
        float distance = 7.2f - Player.position.x;
        Assert.Equal(distance.ToString("0") + "m", Text("Distance"));
        Assert.Equal(Text("Distance"), Text("TotalDistance"));
        Assert.Equal(Text("Distance"), Text("BestDistance"));
        // A stone that is stepped on sinks below -4.39 and rises back above -4.3 within 300
        // frames.
        Assert.True(stone.transform.position.y < -4.39f);
        Assert.Equal("stand", Get<SkeletonAnimation>("Player").AnimationName);
        // Source order on Player matters: index 1 is the landing sound and index 2 is the fail
        // sound.
        Assert.True(Find("Player").GetComponents<AudioSource>()[1].isPlaying);
        Run("frames 300");
        Assert.True(stone.transform.position.y > -4.3f);
        Assert.Equal(new[] { "isLand" }, Get<Animator>("LandEffect").triggers);

        // 올라오는 중인 돌이 지워져도 그 뒤에 밟은 돌은 다시 올라온다
        GameObject sunk = Stones[Stones.IndexOf(stone) + 1];
        GameObject next = Stones[Stones.IndexOf(stone) + 2];
        Hop();
        Hop();
        Object.Destroy(sunk);
        Run("frames 300");
        Assert.True(next.transform.position.y > -4.3f);

        // 발 앞에 땅이 없으면 착지 대신 떨어뜨린다
        OpenGame();
        stone = Stones[1];
        // This drops the player 0.58 short of the stone. It stops at -4.286251 without scoring,
        // and the stone does not sink.
        Player.position = new Vector3(stone.transform.position.x - 0.58f, -3, 0);
        FramesUntil(() => Player.position.y <= -4.2f, 60);
        Assert.Equal(-4.286251f, Player.position.y);
        Assert.Equal("0m", Text("Distance"));
        Assert.Equal(-4.3f, stone.transform.position.y);
    }

    [Fact]
    public void BridgeAndBackgroundKeepComingAndTheCameraFollows()
    {
        OpenGame();
        GameObject first = Stones[0];
        Transform background = Find("Background").transform;
        Transform camera = Camera.main.transform;
        // Hops until the camera has had to move. After that, it must keep the same offset from the
        // player.
        while (Player.position.x >= 1.8f)
        {
            Hop();
        }
        float behind = camera.position.x - Player.position.x;
        Assert.True(camera.position.x < 4.5f);
        for (int i = 0; i < 4; i++)
        {
            Hop();
        }

        Assert.Equal(behind, camera.position.x - Player.position.x, 4);
        // The first stone is destroyed, yet the count stays at 20, so the bridge keeps a fixed
        // number of stones.
        Assert.True(first == null);
        Assert.Equal(20, Stones.Count);
        Assert.True(background.position.x <= -8);
        // The texture scrolls at player x / 200. For example, x -20 gives an offset of -0.1.
        Assert.Equal(Player.position.x / 200, Get<SpriteRenderer>("Texture").material.mainTextureOffset.x, 4);
    }

    [Fact]
    public void PassingTheMapBestPlaysTheEffectOnce()
    {
        // A Race best of 2 puts the marker at 7.2 - 2 = 5.2, so one hop passes it.
        OpenGame(() => PlayerPrefs.SetFloat("Race", 2));
        GameObject effect = Find("NewBestEffect");
        Assert.False(effect.activeSelf);
        Assert.Equal(5.2f, Find("BestDistancePoint_Race(Clone)").transform.position.x, 4);
        Hop();
        Assert.True(effect.activeSelf && effect.GetComponent<AudioSource>().isPlaying);
        Hop();
        // The second hop past the best must not fire the trigger again.
        Assert.Equal(new[] { "NewBest" }, effect.GetComponent<Animator>().triggers);
    }

    [Fact]
    public void ReachingTheMapGoalUnlocksTheCharacter()
    {
        // Starting at 99.5, one hop reaches the goal. That unlocks c_Rabbit and resets Race_Total
        // to 0.
        OpenGame(() => PlayerPrefs.SetFloat("Race_Total", 99.5f));
        Hop();
        GameObject popUp = Find("c_Rabbit_PopUp_an(Clone)");
        Assert.True(popUp.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("c_Rabbit"));
        Assert.Equal(0, PlayerPrefs.GetFloat("Race_Total"));
        float x = Player.position.x;
        // While the pop-up is open, touches must not move the player.
        Run("touch 20");
        Run("frames 60");
        Assert.Equal(x, Player.position.x);

        Run("click c_Rabbit_PopUp_an");
        Assert.False(popUp.activeSelf);
        Assert.True(Get<PlayerController>("Player").enabled);
        Die();
        Run("frames 60");
        Run("click ToTitle_en");
        Assert.True(Find("Rabbit").activeSelf);
    }

    [Fact]
    public void FallingIntoTheWaterEndsTheRun()
    {
        OpenGame(() => PlayerPrefs.SetFloat("totalDistance", 5));
        Hop();
        Die();

        Assert.Equal("fail", Get<SkeletonAnimation>("Player").AnimationName);
        Assert.True(Find("Player").GetComponents<AudioSource>()[2].isPlaying);
        Assert.Equal(new[] { "dead" }, Get<Animator>("DeadEffect").triggers);
        float best = PlayerPrefs.GetFloat("bestDistance");
        Assert.Equal(Text("BestDistance"), best.ToString("0") + "m");
        // The run adds to the stored total. Race and Race_Total started empty, so they equal this
        // run's distance.
        Assert.Equal(5 + best, PlayerPrefs.GetFloat("totalDistance"));
        Assert.Equal(best, PlayerPrefs.GetFloat("Race"));
        Assert.Equal(best, PlayerPrefs.GetFloat("Race_Total"));
        // The game-over screen waits about 60 frames after death.
        Assert.False(Find("GameOverScreen").activeSelf);

        Run("frames 60");
        foreach (string shown in new[] { "GameOverScreen", "Retry_en(Clone)", "ToTitle_en(Clone)", "RewardAD_en(Clone)" })
        {
            Assert.True(Find(shown).activeInHierarchy, shown);
        }
        Assert.True(Find("GameController").GetComponents<AudioSource>()[1].isPlaying);
        Assert.False(Get<AudioSource>("Music").isPlaying);
    }

    [Fact]
    public void RetryStartsAgainAndToTitleGoesBack()
    {
        OpenGame();
        Die();
        Run("frames 60");
        Run("click Retry_en");
        // Retry goes through scene 1 and reaches scene 2 after 70 frames.
        Assert.Equal(1, Host.SceneIndex);
        Run("frames 70");
        Assert.Equal(2, Host.SceneIndex);
        Die();
        Run("frames 60");
        Run("click ToTitle_en");
        Assert.Equal(0, Host.SceneIndex);
    }

    [Fact]
    public void RewardedAdRevivesOnceOnTheStoneBehind()
    {
        OpenGame();
        Hop();
        Die();
        Run("frames 60");
        float x = Player.position.x;
        // Stones are ordered by decreasing x, so the last one with a larger x is the nearest stone
        // behind the player.
        float behind = Stones.Select(s => s.transform.position.x).Last(s => s > x);
        Run("click RewardAD_en");

        // The order is fixed: shown, rewarded, then closed.
        Assert.Equal(new[] { "ad: rewarded video shown", "ad: rewarded video rewarded", "ad: rewarded video closed" }, Host.Log.TakeLast(3));
        Assert.Equal(behind, Player.position.x);
        Assert.True(Get<PlayerController>("Player").enabled);
        Assert.False(Find("GameOverScreen").activeSelf || Find("Retry_en(Clone)").activeSelf || Find("BlockScreen").activeSelf);
        Assert.True(Get<AudioSource>("Music").isPlaying);
        Assert.False(Find("GameController").GetComponents<AudioSource>()[1].isPlaying);
        Run("touch 20");
        Run("frames 5");
        Assert.True(Player.position.x < behind);

        Die();
        Run("frames 60");
        // The revive is only available once per run, so the second death shows the used button.
        Assert.True(Find("RewardADUsed_en(Clone)").activeSelf);
        Assert.False(Find("RewardAD_en(Clone)").activeSelf);

        // 광고를 못 불러오면 막는 화면을 치우고 토스트를 띄운다
        foreach (string lang in new[] { "en", "ko" })
        {
            // The locale decides the language suffix of the buttons.
            OpenGame(null, lang + "_KR.UTF-8");
            Host.adsAvailable = false;
            Die();
            Run("frames 60");
            Run("click RewardAD_" + lang);
            Assert.False(Find("BlockScreen").activeSelf);
            Run("frames 30");
            Assert.Contains(lang == "ko" ? "toast: 광고를 불러 올 수 없습니다." : "toast: Can't load ad.", Host.Log);
        }
    }

    [Fact]
    public void BackPausesTheGame()
    {
        OpenGame();
        Run("back");
        Assert.False(Get<PlayerController>("Player").enabled);
        Assert.True(Find("Exit").activeSelf);
        Assert.Equal("ad: banner 250x200 shown", Host.Log.Last());
        Run("touch 20");
        Assert.Equal(7.2f, Player.position.x);
        Run("click Continue_en");
        Assert.True(Get<PlayerController>("Player").enabled);
        Assert.False(Find("Exit").activeSelf);

        Run("back");
        Run("click More_en");
        Run("click Rating_en");
        Assert.Equal("open url: https://play.google.com/store/apps/details?id=com.example.jumpgame", Host.Log.Last());
        Run("click Continue_en");
        Die();
        // After death, Continue closes the pause dialog but leaves the controls off.
        Run("back");
        Run("click Continue_en");
        Assert.False(Get<PlayerController>("Player").enabled);
        Run("back");
        Run("click Quit_en");
        Assert.True(Host.quit);
    }

    [Fact]
    public void GameSoundTogglesMuteEffectsAndStopMusic()
    {
        OpenGame();
        Run("click SE");
        // SE mutes every Player source and the new-best effect's source.
        Assert.All(Find("Player").GetComponents<AudioSource>().Append(Get<AudioSource>("NewBestEffect")), s => Assert.True(s.mute));
        Assert.Equal(0, PlayerPrefs.GetInt("SE"));
        Run("click SE");
        Assert.False(Get<AudioSource>("NewBestEffect").mute);

        Run("click BGM");
        Assert.False(Get<AudioSource>("Music").isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("BGM"));
        Run("click BGM");
        Assert.True(Get<AudioSource>("Music").isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("BGM"));
    }
}
