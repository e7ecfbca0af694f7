/*
 * Shows a Korean or English loading prefab and loads scene 2 in the background, holding activation
 * until the load reaches 90% and a further half second has passed. All waits use real time, so a
 * changed Time.timeScale does not stall them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class LoadGame : MonoBehaviour
{
    public GameObject loading_ko;
    public GameObject loading_an;
    public GameObject parent;
    private void Awake()
    {
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            Instantiate(loading_ko, parent.transform);
        }
        else
        {
            Instantiate(loading_an, parent.transform);
        }
        StartCoroutine(LoadGameScene());
    }

    private IEnumerator LoadGameScene()
    {
        // A zero-second realtime wait, reused so that each loop pass yields about one frame
        // without allocating a new object.
        WaitForSecondsRealtime wait = new WaitForSecondsRealtime(0);
        yield return new WaitForSecondsRealtime(0.5f);

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(2);
        asyncLoad.allowSceneActivation = false;

        while (asyncLoad.progress < 0.9f)
        {
            yield return wait;
        }

        yield return new WaitForSecondsRealtime(0.5f);

        asyncLoad.allowSceneActivation = true;

        while (!asyncLoad.isDone)
        {
            yield return wait;
        }
    }
}
