/*
 * Keeps the camera at a fixed horizontal distance from the player once movement starts. Until
 * then, each frame records the camera-minus-player offset; afterwards only x follows, and y and z
 * stay put.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour//게임이 시작되면 카메라가 플레이어를 따라간다
{
    private GameController gameController;
    private Transform player;
    private Vector3 offset;

    private const float playerCenterPosition = 0;

    private void Awake()
    {
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
        player = GameObject.Find("Player").GetComponent<Transform>();
    }

    private void LateUpdate()
    {
        if(gameController.MoveAccept)
        {
            // Example: with offset.x 3 and the player at x -10, the camera moves to x -7.
            this.transform.position = new Vector3(player.transform.position.x + offset.x, this.transform.position.y, this.transform.position.z);
        }
        else
        {
            offset = this.transform.position - player.transform.position;//메인 UI에선 플레이어와 카메라의 위치를 맞추기 위해 오프셋을 구해준다.
        }
    }
}
