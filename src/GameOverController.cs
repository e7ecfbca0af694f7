/*
 * Turns a collision on this object into the game-over sequence and shows the game-over UI one
 * second later. The buttons come from GameController in Start, so its Awake must already have
 * created them. A rewarded revive is offered only on the first game over in a scene, and reLive
 * hides the UI again after a revive.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameOverController : MonoBehaviour
{
    public GameObject gameOverScreen;
    public GameController gameController;
    public SoundController soundController;

    private Button retryButton;
    private Button toTitleButton;
    private GameObject rewardButton;
    private GameObject rewardUsed;

    public GameObject player;
    public ScoreController scoreUpdate;
    public GameObject newBestEffect;

    private bool reLived;

    void Start()
    {
        retryButton = gameController.GetRetry;
        toTitleButton = gameController.GetToTitle;
        rewardButton = gameController.GetRewardAD;
        rewardUsed = gameController.GetRewardUsedBlock;

        gameOverScreen.gameObject.SetActive(false);
        retryButton.gameObject.SetActive(false);
        toTitleButton.gameObject.SetActive(false);
        rewardButton.gameObject.SetActive(false);

        if (rewardUsed != null)
        {
            rewardUsed.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Any 2D collision triggers this; the "fail" animation plays once on track 0.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        player.GetComponent<PlayerController>().slider.gameObject.SetActive(false);
        player.GetComponent<PlayerController>().DisablePlayer();
        player.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationState.SetAnimation(0, "fail", false);
        scoreUpdate.Closing();
        // GameOverScreenLoad is invoked by name one second later.
        Invoke("GameOverScreenLoad", 1);
    }

    private void GameOverScreenLoad()
    {
        newBestEffect.SetActive(false);
        // reLived is set when the screen first appears, not when a revive happens, so the second
        // game over shows the used-reward block even if the ad was never watched.
        if (!reLived)
        {
            reLived = true;
            rewardButton.gameObject.SetActive(true);
        }
        else
        {
            rewardUsed.gameObject.SetActive(true);
        }
        gameOverScreen.gameObject.SetActive(true);
        retryButton.gameObject.SetActive(true);
        toTitleButton.gameObject.SetActive(true);
        // Switches the sound controller's BGM to its second AudioSource.
        soundController.GetBGM = soundController.GetComponents<AudioSource>()[1];
    }
    public void reLive()
    {
        gameOverScreen.gameObject.SetActive(false);
        retryButton.gameObject.SetActive(false);
        toTitleButton.gameObject.SetActive(false);
        rewardButton.gameObject.SetActive(false);
        soundController.Restore();
    }
}
