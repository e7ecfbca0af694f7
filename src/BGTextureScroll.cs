/*
 * Scrolls the sprite's texture with the player while movement is allowed, using the player's x
 * divided by 200 as the horizontal offset; for example, x = -400 gives an offset of -2.
 */
using UnityEngine;

public class BGTextureScroll : MonoBehaviour
{
    private Transform player;
    private GameController gameController;
    private const ushort delay = 200;

    private void Awake()
    {
        player = GameObject.Find("Player").transform;
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
    }

    private void Update()
    {
        if(gameController.MoveAccept)
        {
            Vector2 offset = new Vector2(player.transform.position.x / delay ,0);
            GetComponent<SpriteRenderer>().material.mainTextureOffset = offset;
        }
    }
}
