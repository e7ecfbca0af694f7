// The host's part of the scenes: builds scene 0 (title), 1 (loading) and 2 (game) in code with only the
// objects, names, components and values that the scripts look up, as the Unity editor's scenes would
// hold them; art is blank. 씬 빌더: 스크립트가 찾는 것만 만든다.
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityHost;

/// <summary>
/// Host.Load(index) runs the builder at that index, so the order of All is the build index: 0
/// title, 1 loading, 2 game.
/// </summary>
public static class Scenes
{
    public static readonly Action[] All = { Title, Loading, Game };

    // 해금 키(c_Rabbit …)와 같은 순서
    private static readonly string[] characters = { "Rabbit", "Turtle", "Adventurer", "Ninja", "Angel" };
    /// <summary>
    /// Every per-map array below is built from this list in order, so index i names the same map in
    /// mapPrefabs, mapList, the water effects, the best-distance points and MapController's
    /// mapList.
    /// </summary>
    private static readonly string[] maps = { "Race", "Race_sunset", "Ruin", "Ninja", "Sky" };
    /// <summary>
    /// Stones go on this layer, and the player's mask is 1 &lt;&lt; 8, which is 256, so the mask
    /// matches the stones and not the water.
    /// </summary>
    private const int groundLayer = 8;

    private static void Title()
    {
        Camera camera = MainCamera(0);
        Make("GoogleAds", null, typeof(GoogleMobileAdsScript));
        // GetComponent returns the first of the two AudioSources, so only that one is set to loop.
        GameObject ui = Make("TitleUI", null, typeof(TitleUIController), typeof(AudioSource), typeof(AudioSource), typeof(ResetPlayerPrefs));
        TitleUIController title = ui.GetComponent<TitleUIController>();
        ui.GetComponent<AudioSource>().loop = true;
        title.targetCamera = camera;
        title.selectedCharacter = Make("Character", null, typeof(SkeletonAnimation));
        title.titleParent = Make("TitleParent", null);
        title.buttonParent = Make("Buttons", null);
        title.exit = Make("Exit", null);
        // ExitButtons sits under Exit, so turning Exit off also makes its buttons inactive in the
        // hierarchy.
        title.exitButtonParent = Make("ExitButtons", title.exit);

        // 스킨 창은 숨긴 채로, 토글 그룹은 켜진 채로 둔다
        title.window = Make("SkinWindow", null);
        title.skinWindowParent = Make("SkinWindowParent", title.window);
        OnClick(Make("Confirm", title.window, typeof(Button)), title.Confirm);
        // Confirm is built before its window is hidden; while SkinWindow is inactive, Host.Click
        // finds no active Confirm to press.
        title.window.SetActive(false);
        // 캐릭터는 모두 꺼도 Confirm 이 Original 로 돌리지만, 맵은 SelectMap 에 하나가 있어야 한다
        title.charaGroup = Make<ToggleGroup>("CharaGroup", null);
        title.charaGroup.allowSwitchOff = true;
        Make<Toggle>("Original", title.charaGroup.gameObject).group = title.charaGroup;
        title.mapGroup = Make<ToggleGroup>("MapGroup", null);

        title.bgmToggle = SoundToggle("BGM", null);
        // Each change of the BGM toggle calls BGMSet with that toggle; the SE toggle gets no
        // listener here.
        title.bgmToggle.onValueChanged.AddListener(on => title.BGMSet(title.bgmToggle));
        title.seToggle = SoundToggle("SE", null);
        title.loading = Make("Loading", null);
        title.loading.SetActive(false);
        title.versionText = Make<Text>("Version", null);
        // Reset is a root object outside the skin window, and it calls ResetSkin on the TitleUI
        // object's ResetPlayerPrefs.
        OnClick(Make("Reset", null, typeof(Button)), ui.GetComponent<ResetPlayerPrefs>().ResetSkin);

        title.charaPrefabs = Choices(characters);
        title.charaPrefabs_en = Choices(characters);
        title.mapPrefabs = Choices(maps);
        title.mapPrefabs_en = Choices(maps);
        title.mapList = maps.Select(m => Prefab(m + "Preview", typeof(Canvas)).GetComponent<Canvas>()).ToArray();
        (title.title_ko, title.title_en) = Pair("Title");
        (title.gameStart_ko, title.gameStart_en) = Pair("GameStart", typeof(Button));
        (title.skinChange_ko, title.skinChange_en) = Pair("SkinChange", typeof(Button));
        (title.continue_ko, title.continue_en) = Pair("Continue", typeof(Button));
        (title.quit_ko, title.quit_en) = Pair("Quit", typeof(Button));
        (title.more_ko, title.more_en) = Pair("More", typeof(Button));
        (title.rating_ko, title.rating_en) = Pair("Rating", typeof(Button));
        (title.skinWindowBackground_ko, title.skinWindowBackground_en) = Pair("SkinWindowBackground");
    }

    private static void Loading()
    {
        LoadGame load = Make<LoadGame>("LoadGame", null);
        load.parent = Make("LoadingParent", null);
        load.loading_ko = Prefab("Loading_ko");
        load.loading_an = Prefab("Loading_an");
    }

    private static void Game()
    {
        MainCamera(4.5f, typeof(FollowPlayer));
        Make("EventSystem", null, typeof(EventSystem));
        GameObject controller = Make("GameController", null, typeof(GameController), typeof(SoundController), typeof(ScoreController),
            typeof(MapController), typeof(AudioSource), typeof(AudioSource));
        GameController game = controller.GetComponent<GameController>();
        SoundController sound = controller.GetComponent<SoundController>();
        ScoreController score = controller.GetComponent<ScoreController>();
        // Only the second AudioSource on the controller loops; the first keeps its default.
        controller.GetComponents<AudioSource>()[1].loop = true;

        // 기준점은 발: 첫 돌(7.2, -4.3)의 윗면 -3.771 에 선다
        GameObject player = Make("Player", null, typeof(PlayerController), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SkeletonAnimation),
            typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
        // Half the stone collider's 1.058 height is 0.529, so a stone centred at y -4.3 has its
        // top at -4.3 + 0.529 = -3.771, where the feet are placed.
        player.transform.position = new Vector3(7.2f, -3.771f, 0);
        // 짧게 누르면 다음 돌에 못 미치고, 20프레임쯤 모으면 닿는 무게
        player.GetComponent<Rigidbody2D>().mass = 1.85f;
        BoxCollider2D feet = player.GetComponent<BoxCollider2D>();
        feet.size = new Vector2(0.5f, 1);
        // With an offset of half its height, the 0.5 by 1 box runs from y up to y + 1, so its
        // bottom edge sits on the transform's position.
        feet.offset = new Vector2(0, 0.5f);
        foreach (string effect in new[] { "LandEffect", "JumpEffect", "DeadEffect" })
        {
            Make(effect, player, typeof(Animator));
        }
        PlayerController control = player.GetComponent<PlayerController>();
        control.score = score;
        control.gameController = game;
        control.mask = 1 << groundLayer;
        control.waterEffectList = maps.Select(m => Prefab("Water_Effect_" + m)).ToArray();

        Make<StoneController>("Stones", null).stoneOriList = new[] { Stone("Stone"), Stone("Stone2") };
        GameObject water = Make("Water", null, typeof(BoxCollider2D), typeof(GameOverController));
        water.transform.position = new Vector3(0, -5.5f, 0);
        // The 1.2-tall water box centred at -5.5 spans -6.1 to -4.9, just under a stone centred at
        // -4.3, whose bottom is at -4.829; the 100000 width covers any distance along x.
        water.GetComponent<BoxCollider2D>().size = new Vector2(100000, 1.2f);
        // One object serves as both ScoreController's bestDistancePointEffect and
        // GameOverController's newBestEffect.
        GameObject newBest = Make("NewBestEffect", null, typeof(AudioSource), typeof(Animator), typeof(SoundSender));

        GameObject canvas = Make("Canvas", null, typeof(Canvas));
        control.slider = Make<Slider>("Slider", canvas);
        control.slider.value = 200;
        score.distanceText = Make<TextMeshProUGUI>("Distance", canvas);
        score.totalDistanceText = Make<TextMeshProUGUI>("TotalDistance", canvas);
        score.bestDistanceText = Make<TextMeshProUGUI>("BestDistance", canvas);
        score.mapBestDistanceText = Make<TextMeshProUGUI>("MapBestDistance", canvas);
        score.player = player;
        score.canvas = canvas.transform;
        score.bestDistancePointEffect = newBest;
        score.bestDistancePoints = maps.Select(m => Prefab("BestDistancePoint_" + m)).ToArray();
        // Each character gets two popups, _ko then _an, which gives ten prefabs: character i sits
        // at 2i and 2i+1, so Turtle gets c_Turtle_PopUp_ko at 2 and c_Turtle_PopUp_an at 3.
        score.openCharaPopUp = characters.SelectMany(c => new[] { "_ko", "_an" }.Select(l => Prefab("c_" + c + "_PopUp" + l, typeof(Button)))).ToArray();

        game.player = control;
        game.gameOverC = water.GetComponent<GameOverController>();
        game.exit = Make("Exit", canvas);
        game.exitParent = Make("ExitButtons", game.exit);
        game.blockScreen = Make("BlockScreen", canvas);
        game.gameOverScreenParent = Make("GameOverScreen", canvas);
        game.gameOverButtonParent = Make("GameOverButtons", canvas);
        game.distanceLabelParent = Make("DistanceLabel", canvas);
        (game.reTry_ko, game.reTry_en) = Pair("Retry", typeof(Button));
        (game.rewarAD_ko, game.rewarAD_en) = Pair("RewardAD", typeof(Button));
        (game.rewardADused_ko, game.rewardADused_en) = Pair("RewardADUsed");
        (game.toTitle_ko, game.toTitle_en) = Pair("ToTitle", typeof(Button));
        (game.gameOverScreen_ko, game.gameOverScreen_en) = Pair("GameOverScreen");
        (game.distanceLabel_ko, game.distanceLabel_en) = Pair("DistanceLabel");
        (game.continue_ko, game.continue_en) = Pair("Continue", typeof(Button));
        (game.quit_ko, game.quit_en) = Pair("Quit", typeof(Button));
        (game.more_ko, game.more_en) = Pair("More", typeof(Button));
        (game.rating_ko, game.rating_en) = Pair("Rating", typeof(Button));

        sound.bgm = SoundToggle("BGM", canvas);
        sound.se = SoundToggle("SE", canvas);
        sound.seSounds = new List<AudioSource>();
        sound.soundInGameObjects = new[] { player };
        controller.GetComponent<MapController>().gameController = game;
        // Map turns each name into a map prefab, in the same order as maps.
        controller.GetComponent<MapController>().mapList = maps.Select(Map).ToArray();

        // The water object holds GameOverController, and its references go to the game-over screen
        // parent, the controllers, the player and the new-best effect built above.
        GameOverController over = game.gameOverC;
        over.gameOverScreen = game.gameOverScreenParent;
        over.gameController = game;
        over.soundController = sound;
        over.player = player;
        over.scoreUpdate = score;
        over.newBestEffect = newBest;
    }

    // 고를 것 하나마다: ObjectBox 의 objects[0] 이 그 이름의 토글인 프리팹
    private static GameObject[] Choices(string[] names)
    {
        // Each choice is a prefab named after its entry, with a child Toggle of the same name that
        // is also the box's only entry; for example, Rabbit gives prefab Rabbit holding toggle
        // Rabbit.
        return names.Select(n =>
        {
            GameObject choice = Prefab(n, typeof(ObjectBox));
            choice.GetComponent<ObjectBox>().objects = new[] { Make(n, choice, typeof(Toggle)) };
            return choice;
        }).ToArray();
    }

    private static GameObject Stone(string name)
    {
        GameObject stone = Prefab(name, typeof(BoxCollider2D));
        stone.tag = "Object";
        stone.layer = groundLayer;
        // Program.StonesAhead halves the 1.2 width to find a stone's right edge, and half of the
        // 1.058 height, 0.529, is the gap between a stone's centre and its top.
        stone.GetComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.058f);
        return stone;
    }

    // 배경 둘(소품 있음), 재활용 조각 하나, 텍스처, 맵 음악
    private static GameObject Map(string name)
    {
        // Both backgrounds and the piece are children of the map prefab; the backgrounds sit 10
        // apart, at x 6 and -4, and backgroundsObects starts as an empty list.
        GameObject map = Prefab(name, typeof(BGScrollingController));
        BGScrollingController scrolling = map.GetComponent<BGScrollingController>();
        scrolling.imageRealSizeX = 200;
        scrolling.backgroundsObects = new List<GameObject>();
        scrolling.backgrounds = new[] { Background("Background", map, 6), Background("Background2", map, -4) };
        GameObject piece = Make("Piece", map, typeof(BGScroll));
        piece.transform.position = new Vector3(1, 0, 0);
        piece.GetComponent<BGScroll>().objects = new[] { Make("PieceProp", piece) };
        Make("Texture", map, typeof(SpriteRenderer), typeof(BGTextureScroll));
        GameObject music = Make("Music", map, typeof(AudioSource), typeof(SoundSender));
        music.GetComponent<AudioSource>().loop = true;
        music.GetComponent<SoundSender>().isBGM = true;
        return map;
    }

    private static GameObject Background(string name, GameObject map, float x)
    {
        GameObject background = Make(name, map, typeof(ObjectBox));
        background.transform.position = new Vector3(x, 0, 0);
        background.GetComponent<ObjectBox>().objects = new[] { Make(name + "Prop", background) };
        return background;
    }

    private static Camera MainCamera(float x, params Type[] components)
    {
        GameObject camera = Make("Main Camera", null, components.Prepend(typeof(Camera)).ToArray());
        camera.tag = "MainCamera";
        // At z -10 the camera sits 10 units back from objects at z 0; only x differs between
        // scenes, 0 for the title and 4.5 for the game.
        camera.transform.position = new Vector3(x, 0, -10);
        return camera.GetComponent<Camera>();
    }

    private static Toggle SoundToggle(string name, GameObject parent)
    {
        Toggle toggle = Make<Toggle>(name, parent);
        toggle.isOn = true;
        return toggle;
    }

    private static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        GameObject made = new GameObject(name, components);
        // A null parent leaves the object at the root of the hierarchy.
        made.transform.SetParent(parent?.transform);
        return made;
    }

    private static T Make<T>(string name, GameObject parent) where T : Component
    {
        return Make(name, parent, typeof(T)).GetComponent<T>();
    }

    private static GameObject Prefab(string name, params Type[] components)
    {
        // Host.Asset takes the new object out of the scene's object list, so Active no longer sees
        // it and it appears only through Instantiate.
        return Host.Asset(new GameObject(name, components));
    }

    // 언어별 프리팹 한 쌍 (_ko, _en)
    private static (GameObject, GameObject) Pair(string name, params Type[] components)
    {
        // The tuple is (_ko, _en), the order in which callers deconstruct it into their ko and en
        // fields.
        return (Prefab(name + "_ko", components), Prefab(name + "_en", components));
    }

    private static void OnClick(GameObject button, UnityEngine.Events.UnityAction call)
    {
        // Adds to the button's onClick, so Host.Click on that button calls the handler on its lift
        // frame.
        button.GetComponent<Button>().onClick.AddListener(call);
    }
}
