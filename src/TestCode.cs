/*
 * Shows the player's x position in a UI Text, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestCode : MonoBehaviour
{
    public Transform player;
    public Text text;

    void Start()
    {
        
    }

    void Update()
    {
        text.text = player.position.x.ToString();
    }
}
