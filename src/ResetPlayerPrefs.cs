/*
 * Wipes every saved preference, restores the default map and character, then reloads the first
 * scene in the build.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResetPlayerPrefs : MonoBehaviour
{
    public void ResetSkin()//디버그용 스킨 리셋
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("selectedMap", "Race");
        PlayerPrefs.SetString("selectedChara", "Original");

        SceneManager.LoadScene(0);
    }

}
