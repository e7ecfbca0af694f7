/*
 * Instantiates the first entry of mapList whose name equals GameController.SelectMap, which falls
 * back to "Race" when nothing is saved; if no name matches, no map is created.
 */
using UnityEngine;

public class MapController : MonoBehaviour
{
    public GameController gameController;
    public GameObject[] mapList;

    //코드의 중복을 피하기위해 불필요한 Enum, for구문을 사용하지 않음
    private void Start()
    {
        string mapName = gameController.SelectMap;
            foreach (GameObject map in mapList)
            {
                if (map.name == mapName)
                {
                    Instantiate(map);
                    return;
            }
        }
        return;
    }
}
