/*
 * Builds a leftward row of stones and recycles it: the oldest stone is destroyed once well off the
 * right of the screen and a new one is added at the left end. GetStones exposes the live list,
 * oldest first.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoneController : MonoBehaviour
{
    public GameObject[] stoneOriList;

    private List<GameObject> stoneArr = new List<GameObject>();

    private const float maxStoneSize = 2.26f;
    private const float maxRange = 4f;
    private const float defaultStoneY = -4.3f;

    private void Awake()
    {
        stoneArr.Add(Instantiate(stoneOriList[0], transform));
        stoneArr[0].transform.position = new Vector2(7.2f, defaultStoneY);
        // Starts at 1 because the first stone is placed above, giving 20 in all.
        for (byte i = 1; i < 20; i++) // 디폴트 돌 20
        {
            AddBridgePart();
        }
    }
    private void LateUpdate()
    {
        AddBridge();
    }

    private void AddBridge()
    {

        // Index 0 is always the rightmost, oldest stone; it goes once 100 pixels past the right
        // edge.
        if (Camera.main.WorldToScreenPoint(stoneArr[0].transform.position).x > Screen.width + 100)  //카메라가 비추는 화면 기준 값 계산
        {
            Destroy(stoneArr[0]);
            stoneArr.RemoveAt(0);

            AddBridgePart();
        }
    }

    private void AddBridgePart()
    {
        float range = maxRange - maxStoneSize;   //최대 범위 값
        // Gap ranges from 2.26 up to 4; Random.value 0.5 gives 2.26 + 0.5 * 1.74 = 3.13.
        float size = maxStoneSize + Random.value * range; // 돌 간격 범위

        int select = Random.Range(0, stoneOriList.Length);  //돌 리스트 랜덤값 선정

        //돌 추가
        stoneArr.Add(Instantiate(stoneOriList[select], new Vector2(stoneArr[stoneArr.Count - 1].transform.position.x - size, defaultStoneY),
            stoneOriList[select].transform.rotation, this.transform));

    }

    public List<GameObject> GetStones
    {
        get { return stoneArr; }
    }
}
