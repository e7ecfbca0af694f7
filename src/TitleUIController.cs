/*
 * Drives the title scene: Awake instantiates the Korean or English UI prefabs under their parents,
 * wires button listeners, marks the saved and unlocked map and character toggles, shows the saved
 * map preview and skin, and restores sound settings from PlayerPrefs. The skin window lets the
 * player pick a map and character, and Confirm writes those choices back and refreshes the
 * preview. Start hooks an ad component found in the scene; its close and failure callbacks both
 * lead to GameST, which saves preferences and loads scene 1. Two AudioSources on this object are
 * used by index: 0 for music and 1 for click sounds.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public class TitleUIController : MonoBehaviour
{
    public Camera targetCamera;

    public GameObject window;                   // 스킨 변경창
    /// <summary>
    /// SelectMap clones the entry whose name equals the saved map name plus "Preview", so entries
    /// must follow that naming.
    /// </summary>
    public Canvas[] mapList = new Canvas[5];    // 준비되어있는 맵 리스트
    public GameObject selectedCharacter;        // 선택된 캐릭터
    /// <summary>
    /// Holds the live clone of the chosen preview so SelectMap can destroy it before making the
    /// next one.
    /// </summary>
    private Canvas selectecMap;                 // 선택된 배경

    public ToggleGroup mapGroup;                // 맵 선택창
    public ToggleGroup charaGroup;              // 캐릭터 선택창

    public GameObject[] charaPrefabs;           // 선택창에 보여줄 캐릭터 목록
    /// <summary>
    /// Filled by index in InstantiatePrefabs and read at indices 0 to 4 in Initialize, so the
    /// prefab arrays must not hold more than five entries.
    /// </summary>
    private GameObject[] charaOnGroup = new GameObject[5];
    public GameObject[] mapPrefabs;             // 선택창에 보여줄 맵 목록
    private GameObject[] mapOnGroup = new GameObject[5];
    /// <summary>
    /// Unlock flags read from PlayerPrefs in Initialize; 0 means locked.
    /// </summary>
    private int[] openCharacter = new int[5];

    public GameObject title_ko;
    public GameObject titleParent;

    public GameObject gameStart_ko;
    public GameObject skinChange_ko;
    public GameObject buttonParent;

    public GameObject continue_ko;
    public GameObject quit_ko;
    public GameObject more_ko;
    public GameObject rating_ko;
    public GameObject exitButtonParent;

    public GameObject skinWindowBackground_ko;
    public GameObject skinWindowParent;

    public GameObject appDownload_kr;
    public GameObject appDownloadBanner_kr;
    public GameObject appDownloadParent;

    public GameObject[] charaPrefabs_en;           // 선택창에 보여줄 캐릭터 목록
    public GameObject[] mapPrefabs_en;             // 선택창에 보여줄 맵 목록

    public GameObject title_en;

    public GameObject gameStart_en;
    public GameObject skinChange_en;

    public GameObject continue_en;
    public GameObject quit_en;
    public GameObject more_en;
    public GameObject rating_en;

    public GameObject skinWindowBackground_en;

    public GameObject appDownload_en;
    public GameObject appDownloadBanner_en;

    public GameObject[] Canvas;

    private GameObject gameStart;
    private GameObject skinChange;

    private GameObject continueB;
    private GameObject quitB;
    private GameObject moreB;
    private GameObject ratingB;

    private GameObject appDownloadB;

    public GameObject exit;// 종료 확인창

    public Toggle bgmToggle;
    public Toggle seToggle;

    public GameObject loading;

    private const string defaultMap = "Race";
    private const string defaultChara = "Original";

    private GoogleMobileAdsScript googleAds;

    /// <summary>
    /// Mirrors the sound effect setting and gates every click sound played on AudioSource 1.
    /// </summary>
    private bool seSet;
    /// <summary>
    /// Set by GameStart so that Escape no longer opens the exit dialog while the ad and scene
    /// change are pending.
    /// </summary>
    private bool gameStarted = false;

    public GameObject[] localize_korean;
    public GameObject[] localize_another;

    [Space(15)]
    public Text versionText;

    private void Awake()
    {
        // Time.time is seconds since the app started, so defaults are written only on the first
        // load, and only while no map is saved yet (a missing key reads as ""); a restart or a
        // later return to this scene keeps the saved choices.
        if (Time.time < 2f && PlayerPrefs.GetString("selectedMap") == "")
        {
            MakePlayerPrefs();
        }


        // Both branches fill the same fields, so the listener wiring below works for either
        // language.
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            // 배경 선택창 오브젝트 그룹에 자식으로 생성함
            InstantiatePrefabs(charaPrefabs, charaGroup, ref charaOnGroup);
            InstantiatePrefabs(mapPrefabs, mapGroup, ref mapOnGroup);
            InstantiatePrefabs(title_ko, titleParent);
            InstantiatePrefabs(gameStart_ko, buttonParent, out gameStart);
            InstantiatePrefabs(skinChange_ko, buttonParent, out skinChange);
            InstantiatePrefabs(continue_ko, exitButtonParent, out continueB);
            InstantiatePrefabs(quit_ko, exitButtonParent, out quitB);
            InstantiatePrefabs(more_ko, exitButtonParent, out moreB);
            InstantiatePrefabs(rating_ko, exitButtonParent, out ratingB);
            InstantiatePrefabs(skinWindowBackground_ko, skinWindowParent);
        }
        else
        {
            InstantiatePrefabs(charaPrefabs_en, charaGroup, ref charaOnGroup);
            InstantiatePrefabs(mapPrefabs_en, mapGroup, ref mapOnGroup);
            InstantiatePrefabs(title_en, titleParent);
            InstantiatePrefabs(gameStart_en, buttonParent, out gameStart);
            InstantiatePrefabs(skinChange_en, buttonParent, out skinChange);
            InstantiatePrefabs(continue_en, exitButtonParent, out continueB);
            InstantiatePrefabs(quit_en, exitButtonParent, out quitB);
            InstantiatePrefabs(more_en, exitButtonParent, out moreB);
            InstantiatePrefabs(rating_en, exitButtonParent, out ratingB);
            InstantiatePrefabs(skinWindowBackground_en, skinWindowParent);
        }

        // gameStart, skinChange and the exit dialog buttons are assigned through out parameters
        // above, and each prefab needs a Button component.
        gameStart.GetComponent<Button>().onClick.AddListener(GameStart);// 게임시작 버튼 온클릭 리스너
        skinChange.GetComponent<Button>().onClick.AddListener(ShowWindow);

        continueB.GetComponent<Button>().onClick.AddListener(Pause_Continue);
        quitB.GetComponent<Button>().onClick.AddListener(GameQuit);
        moreB.GetComponent<Button>().onClick.AddListener(More);
        ratingB.GetComponent<Button>().onClick.AddListener(Rating);

        // Must run after the prefabs are instantiated, because Initialize reads charaOnGroup and
        // mapOnGroup by index.
        Initialize(mapGroup, false);    // 풀린 맵 체크
        Initialize(charaGroup, true);   // 풀린 캐릭터 체크

        // 현재 선택한 캐릭터 스킨 바꿔줌
        selectedCharacter.GetComponent<SkeletonAnimation>().skeleton.SetSkin(PlayerPrefs.GetString("selectedChara"));

        // Reads selectedMap, which MakePlayerPrefs has set on a first launch.
        SelectMap();

        // GetInt returns 0 for a missing key, so a toggle starts off unless a 1 was saved; these
        // assignments come before the listener below, so they play no click sound.
        bgmToggle.isOn = PlayerPrefs.GetInt("BGM") > 0;
        seToggle.isOn = PlayerPrefs.GetInt("SE") > 0;

        // The lambda ignores the bool and passes the toggle itself, so the Toggle overload runs
        // and plays a click when effects are turned on.
        seToggle.onValueChanged.AddListener(
        (bool a) => 
        {
            SESet(seToggle);
        });

        // The bool overloads apply and save the setting without playing a click sound.
        BGMSet(bgmToggle.isOn);
        SESet(seToggle.isOn);
    }

    private void Start()
    {
        versionText.text = Application.version;
        // Hidden at start; Update toggles it with Escape.
        exit.SetActive(false);

        // GameObject.Find returns null when the object is absent; googleAds then stays null.
        GameObject ads = GameObject.Find("DDO_GoogleAds");
        googleAds = ads != null ? ads.GetComponent<GoogleMobileAdsScript>() : null;

        if (googleAds != null)
        {
            googleAds.GetLoadingWindow = loading;
            // Close and failure both go to GameST, so the game scene loads whether the ad finishes
            // or cannot be shown.
            googleAds.CloseEventAdd = GameST;
            googleAds.FailedEventAdd = GameST;

            googleAds.Show();
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !gameStarted)
        {
            if (googleAds != null)
            {
                // Called before the flip, so !exit.activeSelf is the visibility the dialog is
                // about to take.
                googleAds.ActivePB(!exit.activeSelf);
            }
            exit.SetActive(!exit.activeSelf);

            if (seSet)
            {
                // GetComponents returns the sources in component order, so this object needs at
                // least two AudioSources.
                GetComponents<AudioSource>()[1].Play();
            }
        }
    }

    // PlayerPrefs 기본 값일 경우 기본 값을 수정해줌 
    private void MakePlayerPrefs()
    {
        PlayerPrefs.SetString("selectedMap", defaultMap);
        PlayerPrefs.SetString("selectedChara", defaultChara);
        PlayerPrefs.SetInt("playCount", 0);
        PlayerPrefs.SetInt("BGM", 1);
        PlayerPrefs.SetInt("SE", 1);
    }

    // target의 배열만큼 parent의 자식으로 클론생성
    private void InstantiatePrefabs(GameObject[] target, ToggleGroup parent, ref GameObject[] outTarget)
    {
        GameObject _obj;

        // The first Toggle in each clone joins parent, so the group keeps at most one selected;
        // target longer than outTarget throws IndexOutOfRangeException.
        for (byte i = 0; i < target.Length; i++)
        {
            _obj = Instantiate(target[i], parent.transform);
            _obj.GetComponentInChildren<Toggle>().group = parent;

            outTarget[i] = _obj;//이거에 담아
        }
    }

    private void InstantiatePrefabs(GameObject target, GameObject parent)
    {
        Instantiate(target, parent.transform);
    }

    private void InstantiatePrefabs(GameObject target, GameObject parent, out GameObject outTarget)
    {
        outTarget = Instantiate(target, parent.transform);
    }

    // target의 자식 중 Toogle컴포넌트가 붙어있고 원래 이름과 현재 선택한 배경 이름이 같다면 isOn이 되도록 함
    private void Initialize(ToggleGroup target, bool isChara)
    {
        // A missing key reads as 0, so a character counts as locked until its key is set to a
        // nonzero value.
        openCharacter[0] = PlayerPrefs.GetInt("c_Rabbit");
        openCharacter[1] = PlayerPrefs.GetInt("c_Turtle");
        openCharacter[2] = PlayerPrefs.GetInt("c_Adventurer");
        openCharacter[3] = PlayerPrefs.GetInt("c_Ninja");
        openCharacter[4] = PlayerPrefs.GetInt("c_Angel");

        // For locked index i, hides objects[0] of character i and of map i, except that map 0 is
        // never hidden; for example c_Turtle at 0 hides character 1 and map 1.
        for (byte i = 0; i < openCharacter.Length; i++)
        {
            if (openCharacter[i] == 0)// 기본 원본제외 캐릭터,맵 막기
            {
                charaOnGroup[i].GetComponent<ObjectBox>().objects[0].SetActive(false);

                if (i != 0)
                {
                    mapOnGroup[i].GetComponent<ObjectBox>().objects[0].SetActive(false);
                }
            }
        }

        // Clears any toggles that are already on before the saved one is switched on.
        foreach (Toggle toggle in target.ActiveToggles())
        {
            toggle.isOn = false;
        }

        if (target != null)
        {
            Toggle[] childToggles = target.GetComponentsInChildren<Toggle>();
            string toggleTargetName;

            if (!isChara)
            {
                toggleTargetName = PlayerPrefs.GetString("selectedMap");
            }
            else
            {
                toggleTargetName = PlayerPrefs.GetString("selectedChara");
            }

            // Matches by GameObject name; if no name matches the saved value, no toggle in the
            // group is left on.
            foreach (Toggle items in childToggles)
            {
                if (items.name == toggleTargetName)
                {
                    items.isOn = true;
                    break;
                }
            }

            foreach (GameObject items in charaOnGroup)
            {
                items.GetComponent<ObjectBox>().objects[0].GetComponent<Toggle>().onValueChanged.AddListener(
                (bool a) =>
                {
                    ToggleSound();
                });
            }

            foreach (GameObject items in mapOnGroup)
            {
                items.GetComponent<ObjectBox>().objects[0].GetComponent<Toggle>().onValueChanged.AddListener(
                (bool a) =>
                {
                    ToggleSound();
                });
            }
        }
    }

    public void ShowWindow()
    {
        // Opens the skin window; Confirm closes it.
        window.SetActive(true);

        if (seSet)
        {
            GetComponents<AudioSource>()[1].Play();
        }
    }

    // 현재 선택된 Toggle을 저장하고 적용함
    public void Confirm()
    {
        // GetName returns an empty string when no toggle in the group is on.
        PlayerPrefs.SetString("selectedMap", GetName(mapGroup));
        PlayerPrefs.SetString("selectedChara", GetName(charaGroup));

        // Runs after the map name is saved, because SelectMap reads it back from PlayerPrefs.
        SelectMap();

        // 캐릭터 오브젝트에 선택 캐릭터 출력
        if (PlayerPrefs.GetString("selectedChara") != "")
        {
            selectedCharacter.GetComponent<SkeletonAnimation>().skeleton.SetSkin(PlayerPrefs.GetString("selectedChara"));
            selectedCharacter.GetComponent<SkeletonAnimation>().skeleton.SetSlotsToSetupPose();
        }
        else
        {
            PlayerPrefs.SetString("selectedChara", defaultChara);
            selectedCharacter.GetComponent<SkeletonAnimation>().skeleton.SetSkin(defaultChara);
            selectedCharacter.GetComponent<SkeletonAnimation>().skeleton.SetSlotsToSetupPose();
        }

        window.SetActive(false);

        if (seSet)
        {
            GetComponents<AudioSource>()[1].Play();
        }
    }


    private void ToggleSound()
    {
        if (seSet)
        {
            GetComponents<AudioSource>()[1].Play();
        }
    }

    //게임 시작
    public void GameStart()
    {
        // The scene change happens later, in GameST, when the ad's close or failure callback
        // fires.
        gameStarted = true;

        googleAds.Hide();

        googleAds.ShowIS();//광고 출력
    }

    public void HideAds()
    {
        // Returns quietly when no ad component was found in Start.
        if (googleAds == null)
        {
            return;
        }
        googleAds.Hide();
    }

    public void Pause_Continue()
    {
        if (googleAds != null)
        {
            // Tells the ad component that the exit dialog is closing.
            googleAds.ActivePB(false);
        }
        exit.SetActive(false);

        if (seSet)
        {
            GetComponents<AudioSource>()[1].Play();
        }
    }

    private void GameQuit()
    {
        Application.Quit();
    }

    private void More()
    {
        // Opens a different page for Korean and for other system languages.
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            Application.OpenURL("http://m.games.example/game_list.html?category2=7&menu=pretty&device=mobile");
        }
        else
        {
            Application.OpenURL("http://m.games.example/game_list.html?category2=7&menu=pretty&device=mobile&lang=en");
        }
    }

    public void Rating()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=APP_PACKAGE_ID");
    }

    /// <summary>
    /// Plays or stops music on AudioSource 0 and saves the choice as 1 or 0.
    /// </summary>
    public void BGMSet(Toggle active)
    {
        if (active.isOn)
        {
            GetComponents<AudioSource>()[0].Play();
        }
        else
        {
            GetComponents<AudioSource>()[0].Stop();
        }

        PlayerPrefs.SetInt("BGM", active.isOn ? 1 : 0);

        if (seSet)
        {
            GetComponents<AudioSource>()[1].Play();
        }
    }

    public void SESet(Toggle active)
    {
        // The flag is set first, so the click sound plays only when effects are being turned on.
        seSet = active.isOn;

        PlayerPrefs.SetInt("SE", active.isOn ? 1 : 0);

        if (seSet)
        {
            GetComponents<AudioSource>()[1].Play();
        }
    }

    /// <summary>
    /// Silent variant used by Awake to apply the saved setting.
    /// </summary>
    private void BGMSet(bool active)
    {
        if (active)
        {
            GetComponents<AudioSource>()[0].Play();
        }
        else
        {
            GetComponents<AudioSource>()[0].Stop();
        }

        PlayerPrefs.SetInt("BGM", active ? 1 : 0);
    }

    private void SESet(bool active)
    {
        seSet = active;

        PlayerPrefs.SetInt("SE", active ? 1 : 0);
    }

    // 게임 씬으로 이동
    private void GameST()
    {
        // Flushes preferences to disk before build index 1 is loaded.
        PlayerPrefs.Save();
        SceneManager.LoadScene(1);
    }

    private string GetName(ToggleGroup target)
    {
        string selectName = "";

        // Keeps the name of the last active toggle, which is the selected one when the group
        // allows only one on; returns an empty string if none is on.
        foreach (var toggle in target.ActiveToggles())
        {
            selectName = toggle.name;
        }

        return selectName;
    }

    // 배경 파괴후 PlayerPrefs에 저장된 배경 리스트를 받아와 출력
    private void SelectMap()
    {
        Canvas map = null;

        // Destroys the previous preview so that only one clone exists at a time.
        if (selectecMap != null)
        {
            Destroy(selectecMap.gameObject);
            selectecMap = null;
        }

        foreach (Canvas items in mapList)
        {
            if (items.name == PlayerPrefs.GetString("selectedMap") + "Preview")
            {
                map = items;
                break;
            }
        }

        // The saved name must match an entry in mapList, for example Race must match RacePreview,
        // or map stays null here; worldCamera makes the clone render through targetCamera.
        selectecMap = Instantiate(map);
        selectecMap.worldCamera = targetCamera;
    }
}
