/*
 * Keeps a row of background tiles cycling. When a tile passes the right edge of the screen while
 * movement is allowed, ResetPosition moves it to finalDistance plus resetValue, and a tile
 * carrying an ObjectBox gets its objects rerolled. ResetPosition is shared with BGScroll, so every
 * call from either script advances the same finalDistance.
 */
using UnityEngine;
using System.Collections.Generic;

public class BGScrollingController : MonoBehaviour
{
    private GameController gameController;
    public GameObject[] backgrounds;
    public List<GameObject> backgroundsObects;
    public short imageRealSizeX;

    private float resetValue;
    private float finalDistance;

    private void Awake()
    {
        float minValue = 0;

        gameController = GameObject.Find("GameController").GetComponent<GameController>();
        foreach (GameObject backs in backgrounds)
        {
            SetObject(backs);
            if (minValue > backs.transform.position.x)
            {
                minValue = backs.transform.position.x;
            }
        }
        finalDistance = minValue;//제일 앞의 배경을 구한다.
        // Example: tiles at x 0, -20 and -40 give finalDistance -40 and resetValue -40 / 2 = -20,
        // so successive resets place tiles at -60, -80 and so on. minValue starts at 0, so tiles
        // to the right of 0 never become the minimum.
        resetValue = (finalDistance/(backgrounds.Length-1));
    }
    void LateUpdate()
    {
        foreach (GameObject backs in backgrounds)
        {
            if (Camera.main.WorldToScreenPoint(backs.transform.position).x >= Screen.width + imageRealSizeX)
            {
                if (gameController.MoveAccept)
                {
                    backs.transform.position = ResetPosition(backs.transform);
                    SetObject(backs);
                }
            }
        }
    }

    private void SetObject(GameObject target)
    {
        if (target.GetComponent<ObjectBox>() == null)//없다면 빠져나감
        {
            return;
        }
        int ran = Random.Range(0, 3);
        SetObjectControl(target, ran > 1, ran);
    }

    private void SetObjectControl(GameObject target, bool canEanbled, int count)
    {
        GameObject[] objects = target.GetComponent<ObjectBox>().objects;

        foreach (GameObject obj in objects)
        {
            obj.SetActive(canEanbled);
        }
        if (count == 1)
        {
            objects[Random.Range(0, objects.Length)].SetActive(true);
        }
    }

    //다시 리셋
    public Vector2 ResetPosition(Transform target)
    {
        finalDistance += resetValue;
        return new Vector2( finalDistance, target.position.y);
    }
}
