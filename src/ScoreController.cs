/*
 * Measures the run as how far the player has moved left of its starting x and keeps a lifetime
 * total, an overall best and a per-map best in PlayerPrefs. Start loads the map best, places a
 * marker prefab at that distance and, for some map and character pairs, prepares a character
 * unlock popup with a distance goal. ScoreUpdate, called by PlayerController on each landing,
 * refreshes the texts, fires the new-best effect at most once per run and unlocks the character
 * once the map's accumulated distance reaches the goal. Closing writes everything back.
 */
using UnityEngine;
using TMPro;

public class ScoreController : MonoBehaviour
{
    public TextMeshProUGUI distanceText;
    public TextMeshProUGUI totalDistanceText;
    public TextMeshProUGUI bestDistanceText;
    public TextMeshProUGUI mapBestDistanceText;
    public GameObject player;
    public GameObject[] bestDistancePoints;
    public GameObject bestDistancePointEffect;
    public GameObject[] openCharaPopUp;
    public Transform canvas;

    /// <summary>
    /// Player x captured in Awake; every distance is this minus the current x, so moving left
    /// counts up.
    /// </summary>
    private float playerStartPositionX;
    private float distance;
    private float totalDistanceOrigin;
    private float totalDistance;
    private float bestDistance;
    private float mapBestDistance;
    private bool bestEffectAppear;
    private Animator[] bestEffects;
    private GameObject bestDistancePoint;
    /// <summary>
    /// Unlock goals in metres; Start's switch picks one entry per mission.
    /// </summary>
    private readonly float[] openDistanceList = new float[] { 100, 150, 200, 250 };

    private float openDistance;
    /// <summary>
    /// Stays null when the map and character pair has no mission, true when that character is
    /// already unlocked, false while the goal is pending; only false enables the popup and per-map
    /// total tracking.
    /// </summary>
    private bool? opened;                   //이미 캐릭터가 열렸는지 확인하는 변수
    private string missionName;             //팝업 띄울 캐릭터, 리소스 검색에 사용
    private GameObject popUpWindow;          //캐릭터 팝업 창
    private float mapTotalDistanceOrigin;
    private float mapTotalDistance;
    private string language;                //시스템 언어

    private void Awake()
    {
        playerStartPositionX = player.transform.position.x;
        totalDistanceOrigin = PlayerPrefs.GetFloat("totalDistance");
        bestDistance = PlayerPrefs.GetFloat("bestDistance");

        // The player has not moved yet, so this is normally 0 and the text reads "0m".
        distance = playerStartPositionX - player.transform.position.x;
        distanceText.text = distance.ToString("0") + "m";
        totalDistanceText.text = totalDistanceOrigin.ToString("0") + "m";
        bestDistanceText.text = bestDistance.ToString("0") + "m";
        // Suffix is appended to the popup prefab name looked up in Start.
        language = Application.systemLanguage == SystemLanguage.Korean ? "_ko" : "_an";
    }

    private void Start()
    {
        bestDistancePointEffect.gameObject.SetActive(false);
        // The key is the map name itself; a map never played reads 0.
        mapBestDistance = PlayerPrefs.GetFloat(GetComponent<GameController>().SelectMap);
        if (mapBestDistance < 1)
        {
            mapBestDistanceText.text = "0m";
        }
        else 
        {
            mapBestDistanceText.text = mapBestDistance.ToString("0") + "m";
        }
        // With no best recorded, bestEffectAppear starts true, so the new-best effect never fires
        // this run and bestEffects is never needed.
        if (mapBestDistance < 1)
        {
            bestEffectAppear = true;
        }
        else
        {
            foreach (var point in bestDistancePoints)
            {
                if(point.name == ("BestDistancePoint_" + GetComponent<GameController>().SelectMap))
                {
                    bestDistancePoint = Instantiate(point);
                    break;
                }
            }
            // Marker x is start minus best: with start 7 and best 50 it sits at -43, where the
            // player stands after 50 m.
            bestDistancePoint.transform.position = new Vector2(-mapBestDistance + playerStartPositionX, bestDistancePoint.transform.position.y);
            bestDistancePointEffect.gameObject.SetActive(false);
            bestEffects = bestDistancePointEffect.GetComponentsInChildren<Animator>();
        }

        // Pairs without a case, or whose character check fails, leave opened null, so no mission
        // is tracked.
        switch (GetComponent<GameController>().SelectMap)
        {
            case "Race":
                if (GetComponent<GameController>().SelectChara == "Rabbit")
                {
                    missionName = "c_Turtle";
                    // A missing key reads 0, so a character never unlocked gives false.
                    opened = PlayerPrefs.GetInt(missionName) > 0;
                    openDistance = openDistanceList[0];
                }
                else
                {
                    missionName = "c_Rabbit";
                    opened = PlayerPrefs.GetInt(missionName) > 0;
                    openDistance = openDistanceList[0];
                }
                break;
            case "Race_sunset":
                if (GetComponent<GameController>().SelectChara == "Turtle")
                {
                    missionName = "c_Adventurer";
                    opened = PlayerPrefs.GetInt(missionName) > 0;
                    openDistance = openDistanceList[1];
                }
                break;
            case "Ruin":
                if (GetComponent<GameController>().SelectChara == "Adventurer")
                {
                    missionName = "c_Ninja";
                    opened = PlayerPrefs.GetInt(missionName) > 0;
                    openDistance = openDistanceList[2];
                }
                break;
            case "Ninja":
                if (GetComponent<GameController>().SelectChara == "Ninja")
                {
                    missionName = "c_Angel";
                    opened = PlayerPrefs.GetInt(missionName) > 0;
                    openDistance = openDistanceList[3];
                }
                break;
            default:
                opened = null;
                break;
        }

        // The popup is created hidden here and only shown by ScoreUpdate when the goal is reached.
        if (opened == false)
        {
            foreach(GameObject obj in openCharaPopUp)
            {
                if(obj.name == (missionName + "_PopUp" + language))
                {
                    popUpWindow = Instantiate(obj, canvas);
                    popUpWindow.SetActive(false);
                    popUpWindow.GetComponentInChildren<UnityEngine.UI.Button>().onClick.AddListener(popUpClose);
                    break;
                }
            }

            // Per-map distance carried over from earlier runs under the map name plus "_Total".
            mapTotalDistanceOrigin = PlayerPrefs.GetFloat(GetComponent<GameController>().SelectMap + "_Total");
            mapTotalDistance = mapTotalDistanceOrigin + distance;

            Debug.Log("map Total Distance = " + mapTotalDistanceOrigin);
        }
    }

    public void ScoreUpdate()
    {
        // Starting at x 7 and landing at x -18 gives 25, shown as "25m" since "0" rounds to a
        // whole number.
        distance = playerStartPositionX - player.transform.position.x;
        distanceText.text = distance.ToString("0") + "m";

        // Lifetime total is the stored total plus this run only, recomputed on every landing
        // rather than accumulated.
        totalDistance = totalDistanceOrigin + distance;
        totalDistanceText.text = totalDistance.ToString("0") + "m";

        if (distance > bestDistance)
        {
            bestDistance = distance;
            bestDistanceText.text = bestDistance.ToString("0") + "m";
        }

        if (distance > mapBestDistance)
        {
            mapBestDistance = distance;
            mapBestDistanceText.text = mapBestDistance.ToString("0") + "m";

            // Guard keeps the effect and its sound to the first time the map best is passed in
            // this run.
            if (!bestEffectAppear)
            {
                bestDistancePointEffect.gameObject.SetActive(true);
                bestDistancePointEffect.GetComponent<AudioSource>().Play();
                EffectsControl("NewBest");
                bestEffectAppear = true;
            }
        }
        if (opened == false)
        {
            // With 80 m stored and a 25 m run, 105 reaches the Race goal of 100 and unlocks the
            // character.
            mapTotalDistance = mapTotalDistanceOrigin + distance;
            if (mapTotalDistance >= openDistance)
            {
                // Player input stays off until popUpClose re-enables it.
                player.GetComponent<PlayerController>().enabled = false;
                opened = true;
                popUpWindow.SetActive(true);
                PlayerPrefs.SetInt(missionName, 1);
                // Stored map total restarts at 0; opened is now true, so Closing won't overwrite
                // it.
                PlayerPrefs.SetFloat(GetComponent<GameController>().SelectMap + "_Total", 0);
            }
        }
    }

    /// <summary>
    /// Sends End to every effect animator, then hides the effect object.
    /// </summary>
    private void EffectsClosing()
    {
        EffectsControl("End");
        bestDistancePointEffect.SetActive(false);
    }

    private void EffectsControl(string triggerName)
    {
        foreach(var obj in bestEffects)
        {
            obj.SetTrigger(triggerName);
        }
    }

    /// <summary>
    /// Writes lifetime total, overall best and map best, plus the map total while still locked,
    /// then flushes PlayerPrefs.
    /// </summary>
    public void Closing()
    {
        // totalDistance stays 0 until the first landing, so the stored total is written back
        // unchanged instead of dropping.
        if (totalDistance > totalDistanceOrigin)
        {
            PlayerPrefs.SetFloat("totalDistance", totalDistance);
        }
        else
        {
            PlayerPrefs.SetFloat("totalDistance", totalDistanceOrigin);
        }
        PlayerPrefs.SetFloat("bestDistance", bestDistance);
        PlayerPrefs.SetFloat(GetComponent<GameController>().SelectMap, mapBestDistance);
        if (opened == false)
        {
            PlayerPrefs.SetFloat(GetComponent<GameController>().SelectMap + "_Total", mapTotalDistance);
            Debug.Log("Value changed = " + mapTotalDistance);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Resumes play after the unlock popup and plays the button sound if effects are on.
    /// </summary>
    public void popUpClose()
    {
        player.GetComponent<PlayerController>().enabled = true;
        popUpWindow.SetActive(false);
        GetComponent<SoundController>().ButtonSoundPlay();
    }
}
