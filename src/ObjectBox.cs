/*
 * Holds the child objects that BGScrollingController shows or hides at random.
 */
using UnityEngine;
public class ObjectBox : MonoBehaviour
{
    public GameObject[] objects;
}
