/*
 * Randomly shows a scrolling background piece's child objects and recycles the piece: once its
 * screen x reaches one and a half screen widths while movement is allowed, the parent
 * BGScrollingController gives it a new position and the objects are rerolled.
 */
using UnityEngine;

public class BGScroll : MonoBehaviour
{
    public GameObject[] objects;
    private GameController gameController;

    private void Awake()
    {
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
        SetObject();
    }

    private void LateUpdate()
    {
        // Screen.width/2 is integer division, so a 1080-wide screen gives a threshold of 1080 +
        // 540 = 1620 pixels.
        if (Camera.main.WorldToScreenPoint(transform.position).x >= Screen.width + Screen.width/2)
        {
            if (gameController.MoveAccept)
            {
                transform.position = GetComponentInParent<BGScrollingController>().ResetPosition(transform);
                SetObject();
            }
        }
    }

    private void SetObject()
    {
        // ran is 0, 1 or 2: 2 shows every object, 1 hides them all and then shows one random
        // object, and 0 hides them all.
        int ran = Random.Range(0, 3);
        SetObjectControl(ran > 1, ran);
    }

    private void SetObjectControl(bool canEanbled, int count)
    {
        if (objects.Length != 0)
        {
            for (byte i = 0; i < objects.Length; i++)
            {
                objects[i].SetActive(canEanbled);
            }
            if (count == 1)
            {
                int ran = Random.Range(0, objects.Length);
                objects[ran].SetActive(true);
            }
        }
    }
}
