// Title scene (J1 to J5, J18) and loading (J6), through the example's scenes and typed commands.
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class TitleTests : Play
{
    [Fact]
    public void TitleOpensInEnglishWithDefaults()
    {
        Open();

        Assert.Equal("Original", PlayerPrefs.GetString("selectedChara"));
        Assert.Equal("Race", PlayerPrefs.GetString("selectedMap"));
        // A product of 1 means both BGM and SE default to on.
        Assert.Equal(1, PlayerPrefs.GetInt("BGM") * PlayerPrefs.GetInt("SE"));
        foreach (string made in new[] { "Title_en", "GameStart_en", "SkinChange_en", "Continue_en", "SkinWindowBackground_en" })
        {
            Find(made + "(Clone)");
        }
        Assert.DoesNotContain(Host.Objects, o => o.name.EndsWith("_ko(Clone)"));
        Assert.False(Find("Rabbit").activeSelf);
        Assert.False(Find("Race_sunset").activeSelf);
        Assert.True(Get<Toggle>("Original").isOn && Get<Toggle>("Race").isOn);
        Assert.Equal("Original", Get<SkeletonAnimation>("Character").skeleton.skin);
        // The preview canvas renders through the main camera.
        Assert.True(Get<Canvas>("RacePreview(Clone)").worldCamera == Camera.main);
        Assert.Equal(Host.version, Get<Text>("Version").text);
        Assert.Contains("ad: banner fullx45 shown", Host.Log);
        Assert.True(Find("TitleUI").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void TitleOpensInKoreanAndRestoresTheSavedChoice()
    {
        // 저장된 선택과 소리 설정이 있으면 앱을 다시 시작해도 기본값으로 덮지 않는다
        Open("ko_KR.UTF-8", () =>
        {
            // The Turtle toggle is only active once c_Turtle is unlocked.
            PlayerPrefs.SetInt("c_Turtle", 1);
            PlayerPrefs.SetString("selectedChara", "Turtle");
            PlayerPrefs.SetString("selectedMap", "Race_sunset");
            PlayerPrefs.SetInt("BGM", 0);
        });
        Assert.True(Find("GameStart_ko(Clone)").activeInHierarchy);
        Assert.DoesNotContain(Host.Objects, o => o.name.EndsWith("_en(Clone)"));

        Assert.False(Find("TitleUI").GetComponent<AudioSource>().isPlaying);
        Assert.True(Get<Toggle>("Turtle").isOn && Get<Toggle>("Race_sunset").isOn);
        Assert.False(Get<Toggle>("Original").isOn);
        Assert.Equal("Turtle", Get<SkeletonAnimation>("Character").skeleton.skin);
        Find("Race_sunsetPreview(Clone)");
    }

    [Fact]
    public void SkinAndMapChoiceIsConfirmed()
    {
        Open(prefs: () => PlayerPrefs.SetInt("c_Turtle", 1));
        GameObject oldPreview = Find("RacePreview(Clone)");
        Run("click SkinChange_en");
        Assert.True(Find("SkinWindow").activeSelf);
        Run("click Turtle");
        Run("click Race_sunset");
        // The toggles are exclusive, so choosing new ones clears the defaults.
        Assert.False(Get<Toggle>("Original").isOn || Get<Toggle>("Race").isOn);
        Run("click Confirm");

        Assert.Equal("Turtle", PlayerPrefs.GetString("selectedChara"));
        Assert.Equal("Race_sunset", PlayerPrefs.GetString("selectedMap"));
        Assert.Equal("Turtle", Get<SkeletonAnimation>("Character").skeleton.skin);
        // Confirming destroys the old preview and creates one for the chosen map.
        Assert.True(oldPreview == null);
        Find("Race_sunsetPreview(Clone)");
        Assert.False(Find("SkinWindow").activeSelf);

        // 캐릭터를 모두 끄고 확인하면 Original
        Run("click SkinChange_en");
        Run("click Turtle");
        Run("click Confirm");
        Assert.Equal("Original", PlayerPrefs.GetString("selectedChara"));
        Assert.Equal("Original", Get<SkeletonAnimation>("Character").skeleton.skin);
    }

    [Fact]
    public void TitleSoundTogglesSwitchMusicAndClicks()
    {
        Open();
        AudioSource[] sources = Find("TitleUI").GetComponents<AudioSource>();
        Run("click BGM");
        // Source 0 is the music and source 1 is the click sound. Turning BGM off still plays the
        // click.
        Assert.False(sources[0].isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("BGM"));
        Assert.True(sources[1].isPlaying);
        Run("click BGM");
        Assert.True(sources[0].isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("BGM"));

        Run("click SE");
        Assert.Equal(0, PlayerPrefs.GetInt("SE"));
        Run("click SkinChange_en");
        // With SE off, buttons play no click. Turning SE back on clicks again.
        Assert.False(sources[1].isPlaying);
        Run("click SE");
        Assert.Equal(1, PlayerPrefs.GetInt("SE"));
        Assert.True(sources[1].isPlaying);
    }

    [Fact]
    public void ExitDialogSwapsBannersAndOpensLinks()
    {
        Open();
        Run("back");
        Assert.True(Find("Exit").activeSelf);
        // The thin banner is hidden before the large one is shown, and this order is asserted.
        Assert.Equal(new[] { "ad: banner fullx45 hidden", "ad: banner 250x200 shown" }, Host.Log.TakeLast(2));
        // A second back closes the dialog the same way Continue does.
        Run("back");
        Assert.False(Find("Exit").activeSelf);
        Run("back");
        Run("click Continue_en");
        Assert.False(Find("Exit").activeSelf);
        Assert.Equal(new[] { "ad: banner fullx45 shown", "ad: banner 250x200 hidden" }, Host.Log.TakeLast(2));

        Run("back");
        Run("click More_en");
        Run("click Rating_en");
        // The English link carries a lang parameter; the Korean one has none.
        Assert.Equal(new[] { "open url: http://m.games.example/game_list.html?category2=7&menu=pretty&device=mobile&lang=en",
            "open url: https://play.google.com/store/apps/details?id=APP_PACKAGE_ID" }, Host.Log.TakeLast(2));
        Run("click Quit_en");
        Assert.True(Host.quit);
        Assert.Equal("quit", Host.Log.Last());

        Open("ko_KR.UTF-8");
        Run("back");
        Run("click More_ko");
        Assert.Equal("open url: http://m.games.example/game_list.html?category2=7&menu=pretty&device=mobile", Host.Log.Last());
    }

    [Fact]
    public void StartShowsTheInterstitialOnPlaysOneAndThree()
    {
        Open();
        Run("click GameStart_en");
        Assert.Equal(1, Host.SceneIndex);
        // The interstitial must close before scene 1 loads.
        Assert.Equal(new[] { "ad: interstitial shown", "ad: interstitial closed", "scene 1 loaded" }, Host.Log.TakeLast(3));

        for (int play = 2; play <= 3; play++)
        {
            Run("frames 70");
            Die();
            Run("frames 60");
            Run("click ToTitle_en");
            // 같은 프레임에 뒤로가기가 눌려도 게임 시작을 요청한 뒤에는 무시된다
            Find("GameStart_en(Clone)").GetComponent<Button>().onClick.AddListener(() => Host.escape = true);
            Run("click GameStart_en");
            Assert.Equal(1, Host.SceneIndex);
            // Only plays 1 and 3 show the interstitial, so it appears twice in total.
            Assert.Equal(play == 3, Host.Log.TakeLast(2).First() == "ad: interstitial closed");
        }
        Assert.Equal(2, Host.Log.Count(l => l == "ad: interstitial shown"));
        Assert.DoesNotContain("ad: banner 250x200 shown", Host.Log);
    }

    [Fact]
    public void LoadingShowsThenSwitchesToTheGame()
    {
        Open("ko_KR.UTF-8");
        Run("click GameStart_ko");
        // The loading prefab sits under LoadingParent. Scene 1 shows for 50 frames and scene 2
        // arrives by 70.
        Assert.Equal("LoadingParent", Find("Loading_ko(Clone)").transform.parentT.gameObject.name);
        Run("frames 50");
        Assert.Equal(1, Host.SceneIndex);
        Run("frames 20");
        Assert.Equal(2, Host.SceneIndex);
    }

    [Fact]
    public void ResetWipesPrefsAndReloadsTheTitle()
    {
        Open(prefs: () => PlayerPrefs.SetInt("c_Turtle", 1));
        Assert.True(Find("Turtle").activeSelf);
        Run("click Reset");

        Assert.Equal(0, PlayerPrefs.GetInt("c_Turtle"));
        // Reset reloads scene 0, which logs a second load and brings back the default choices.
        Assert.Equal(2, Host.Log.Count(l => l == "scene 0 loaded"));
        Assert.False(Find("Turtle").activeSelf);
        Assert.Equal("Race", PlayerPrefs.GetString("selectedMap"));
        Assert.Equal("Original", PlayerPrefs.GetString("selectedChara"));
    }
}
