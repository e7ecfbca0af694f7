/*
 * Runs a play session's UI and flow. It builds the Korean or English game-over and pause buttons
 * from prefabs, wires their clicks, and routes rewarded-ad callbacks from the persistent
 * GoogleMobileAdsScript back into the game. Other components read the built buttons through the
 * Get properties and read the chosen map and character through SelectMap and SelectChara, so they
 * rely on Awake having run first. Back-key pausing and starting a reward ad toggle
 * PlayerController.enabled through Block, while resuming sets it directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using GoogleMobileAds.Api;

public class GameController : MonoBehaviour
{
    public GameObject exit; //뒤로가기 버튼을 누르면 나오는 화면
    public GameObject blockScreen;//stop Screen
    public PlayerController player;
    public GameOverController gameOverC;
    //엑스트라 버튼
    public GameObject reTry_ko;
    public GameObject rewardblock_ko;
    public GameObject rewarAD_ko;
    public GameObject rewardADused_ko;
    public GameObject rewardADForappParent;
    public GameObject toTitle_ko;
    //죽었을때 나오는 스크린
    public GameObject gameOverScreen_ko;
    public GameObject gameOverButtonParent;
    public GameObject gameOverScreenParent;//죽었을때 나오는 화면

    //문의한 거리
    public GameObject distanceLabel_ko;
    public GameObject distanceLabelParent;
    
    //엑스트라 버튼
    public GameObject continue_ko;
    public GameObject quit_ko;
    public GameObject more_ko;
    public GameObject rating_ko;
    public GameObject exitParent;
    public GameObject appDownload_kr;//한국어일시 운영을 위한 것
    public GameObject appDownloadBanner_kr;
    public GameObject appDownloadParent;

    //엑스트라 버튼
    public GameObject reTry_en;
    public GameObject rewardblock_en;
    public GameObject rewarAD_en;
    public GameObject rewardADused_en;
    public GameObject toTitle_en;
    //죽었을때 나오는 스크린
    public GameObject gameOverScreen_en;

    //문의한 거리
    public GameObject distanceLabel_en;
    
    //엑스트라 버튼
    public GameObject continue_en;
    public GameObject quit_en;
    public GameObject more_en;
    public GameObject rating_en;
    public GameObject appDownload_en;
    public GameObject appDownloadBanner_en;

    private GameObject reTry;
    private GameObject rewardAD;
    private GameObject toTitle;
    private GameObject rewardused;
    private GameObject rewardADForApp;

    private GameObject continueB;
    private GameObject quitB;
    private GameObject moreB;
    private GameObject ratingB;
    private GameObject appDownloadB;

    private const string defaultMap = "Race";
    private const string defaultChara = "Original";

    private string selectMap;
    private string selectChara;

    private bool storyMode;

    private GoogleMobileAdsScript googleAds;

    private bool rewarded;

    private List<GameObject> stones;

    /// <summary>
    /// The scrolling, camera-follow and texture scripts read this flag to decide whether the world
    /// moves; nothing in this class assigns it.
    /// </summary>
    public bool MoveAccept { get; set; }

    private void Awake()
    {
        // Found by the name GoogleMobileAdsScript gives itself, which it does only when its Awake
        // runs within two seconds of launch, so that object must already exist from an earlier
        // load.
        googleAds = GameObject.Find("DDO_GoogleAds").GetComponent<GoogleMobileAdsScript>();
        // Each setter replaces the previous callback, so a newly loaded GameController takes over
        // the reward events from the last one.
        googleAds.RewardEventAdd = RewardEventActive;
        googleAds.RewardFailedEventAdd = RewardFailed;
        googleAds.RewardCloseEventAdd = RewardCloseEvent;
        googleAds.Show();

        PlayerPrefs.Save();

        //조건에 따라 사용 언어를 결정하고 프리팹을 보여줌
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            InstantiatePrefabs(rewardADused_ko, gameOverButtonParent, out rewardused);
        }
        else
        {
               InstantiatePrefabs(rewardADused_en, gameOverButtonParent, out rewardused);
        }

        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            InstantiatePrefabs(rewarAD_ko, gameOverButtonParent, out rewardAD);
            InstantiatePrefabs(reTry_ko, gameOverButtonParent, out reTry);
            InstantiatePrefabs(toTitle_ko, gameOverButtonParent, out toTitle);
            InstantiatePrefabs(distanceLabel_ko, distanceLabelParent);
            InstantiatePrefabs(continue_ko, exitParent, out continueB);
            InstantiatePrefabs(quit_ko, exitParent, out quitB);
            InstantiatePrefabs(more_ko, exitParent, out moreB);
            InstantiatePrefabs(rating_ko, exitParent, out ratingB);
            InstantiatePrefabs(gameOverScreen_ko, gameOverScreenParent);
        }
        else
        {
            InstantiatePrefabs(rewarAD_en, gameOverButtonParent, out rewardAD);
            InstantiatePrefabs(reTry_en, gameOverButtonParent, out reTry);
            InstantiatePrefabs(toTitle_en, gameOverButtonParent, out toTitle);
            InstantiatePrefabs(distanceLabel_en, distanceLabelParent);
            InstantiatePrefabs(continue_en, exitParent, out continueB);
            InstantiatePrefabs(quit_en, exitParent, out quitB);
            InstantiatePrefabs(more_en, exitParent, out moreB);
            InstantiatePrefabs(rating_en, exitParent, out ratingB);
            InstantiatePrefabs(gameOverScreen_en, gameOverScreenParent);
        }

        // Retry hides the banner and loads scene 1; title loads scene 0 (see MoveScene).
        reTry.GetComponent<Button>().onClick.AddListener(delegate ()//player가 죽은 후 반복재생을 위함
        {
            MoveScene(true);
        });
        toTitle.GetComponent<Button>().onClick.AddListener(delegate ()//마주치는 장애물에 의해 사망후 사용한 버튼을 통해 이동
        {
            MoveScene(false);
        });
        continueB.GetComponent<Button>().onClick.AddListener(delegate ()//다시 게임시작
        {
            Pause(true);
        });
        quitB.GetComponent<Button>().onClick.AddListener(GameQuit);

           moreB.GetComponent<Button>().onClick.AddListener(More);
           ratingB.GetComponent<Button>().onClick.AddListener(Rating);


        rewardAD.GetComponent<Button>().onClick.AddListener(RewardADShow);//리워드 광고 추가

        // Both overlays start hidden, so the first Escape in Update opens the exit screen.
        exit.SetActive(false);
        blockScreen.SetActive(false);

        SelectMap = PlayerPrefs.GetString("selectedMap");
        SelectChara = PlayerPrefs.GetString("selectedChara");
    }
    private void Start()
    {
        // Fetched in Start, after every Awake in the scene has run; RewardCloseEvent scans this
        // list for the revive position.
        stones = GameObject.Find("Stones").GetComponent<StoneController>().GetStones;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))//뒤로가기를 하면 계임정지
        {
            // Order matters: ActivePB reads exit.activeSelf before the toggle, so opening the exit
            // screen shows the pause banner and closing it restores the top banner. Each press
            // flips player.enabled through Block, so presses pair up as pause and resume.
            Block();
            googleAds.ActivePB(!exit.activeSelf);
            exit.SetActive(!exit.activeSelf);
            GetComponent<SoundController>().ButtonSoundPlay();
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

    /// <summary>
    /// Blocks input with the overlay and toggles the player off, then asks the ad script to load a
    /// rewarded video and poll until it can show it; RewardCloseEvent or RewardFailed later clears
    /// the overlay.
    /// </summary>
    public void RewardADShow()
    {
        GetComponent<SoundController>().ButtonSoundPlay();

        blockScreen.SetActive(true);
        Block();

        googleAds.ShowRads();
    }

    private void tweenComplete()
    {
        rewardADForApp.GetComponent<Image>().DOFade(0, 1.5f).OnComplete(HiderewardFailedWindow).Play();
    }
    private void HiderewardFailedWindow()
    {
        rewardADForApp.SetActive(false);
    }

    /// <summary>
    /// Only sets a flag, and the revive itself runs in RewardCloseEvent after the ad has closed.
    /// The flag stays true for the life of this object.
    /// </summary>
    public void RewardEventActive()
    {
        rewarded = true;
    }
    public void RewardCloseEvent()
    {
        blockScreen.SetActive(false);
        if (rewarded)
        {
            // xPos becomes the x of the last stone in list order that lies ahead of the player on
            // the positive-x side. With stones at 5, 12 and 8 and the player at 6, it ends at 8;
            // with no stone ahead, the player goes to x 0.
            float xPos = 0;
            foreach (GameObject stone in stones)
            {
                if (stone.transform.position.x > player.gameObject.transform.position.x)
                {
                    xPos = stone.transform.position.x;
                }
            }
            player.gameObject.transform.position = new Vector2(xPos, player.defaultPlayerYPosition);
            player.EanblePlayer();
            gameOverC.reLive();
        }
    }
    /// <summary>
    /// Only clears the input-blocking overlay; the ad script shows the failure toast itself.
    /// </summary>
    private void RewardFailed()
    {
        blockScreen.SetActive(false);
    }


    /// <summary>
    /// false loads scene 0 and leaves the banner as it is; true hides the top banner first and then
    /// loads scene 1.
    /// </summary>
    public void MoveScene(bool retry)
    {
        if (!retry)
        {
            SceneManager.LoadScene(0);
            return;
        }
        googleAds.Hide();
        SceneManager.LoadScene(1);
    }
    /// <summary>
    /// Used by the exit screen: true resumes play and false goes to scene 0. The banner swap runs
    /// first either way, and because exit is still active it restores the top banner.
    /// </summary>
    public void Pause(bool mode)
    {
        googleAds.ActivePB(!exit.activeSelf);
        if (!mode)
        {
            MoveScene(mode);
            return;
        }
        GetComponent<SoundController>().ButtonSoundPlay();
        // A dead player stays disabled, so resuming from the exit screen cannot bring it back.
        if (!player.gameOver)
        {
            player.enabled = true;
        }
        exit.SetActive(false);//멈춰있는 상태에서 다시 하이어라키에 추가되어도 그 상태를 유지
    }
    /// <summary>
    /// Toggles rather than sets, so each Block must be matched by another Block or by Pause to give
    /// control back; after game over it does nothing.
    /// </summary>
    private void Block()
    {
        if (!player.gameOver)
        {
            player.enabled = !player.enabled;//플레이어 조작 블락
        }
    }

    /// <summary>
    /// Invoked by name from the StoryMode setter, so renaming it breaks that Invoke without any
    /// compile error.
    /// </summary>
    private void SetStoryMode()
    {
        storyMode = false;
    }

    private void GameQuit()
    {
        Application.Quit();
    }

       private void More()
       {
           if (Application.systemLanguage == SystemLanguage.Korean)
           {
               Application.OpenURL("http://m.games.example/game_list.html?category2=7&menu=pretty&device=mobile");
           }
           else
           {
               Application.OpenURL("http://m.games.example/game_list.html?category2=7&menu=pretty&device=mobile&lang=en");
           }
       }
       private void Rating()
       {
           Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.jumpgame");
       }


   public string SelectChara
    {
        get
        {
            // A null or empty value (a missing key reads as "") falls back to defaultChara and the
            // fallback is stored.
            if (string.IsNullOrEmpty(selectChara))
            {
                selectChara = defaultChara;
            }
            return selectChara;
        }
        set
        {
            selectChara = value;
        }
    }
   public string SelectMap
    {
        get
        {
            if (string.IsNullOrEmpty(selectMap))
            {
                selectMap = defaultMap;
            }
            return selectMap;
        }
        set
        {
            selectMap = value;
        }
    }
   public bool StoryMode
    {
        get
        {
            return storyMode;
        }
        set
        {
            // true takes effect at once, but false waits two seconds for the delayed Invoke, so
            // StoryMode keeps reading true in between.
            if (value)
            {
                storyMode = value;
            }
            else
            {
                Invoke("SetStoryMode", 2);
            }
        }
    }

    /// <summary>
    /// These return the instances created in Awake, so callers must read them no earlier than
    /// Start, as GameOverController does.
    /// </summary>
    public Button GetRetry
    {
        get
        {
            return reTry.GetComponent<Button>();
        }
    }
    public GameObject GetRewardAD
    {
        get
        {
            return rewardAD;
        }
    }
    public Button GetToTitle
    {
        get
        {
            return toTitle.GetComponent<Button>();
        }
    }
    public GameObject GetRewardUsedBlock
    {
        get
        {
            return rewardused;
        }
    }
}
