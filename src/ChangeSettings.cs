/*
 * Runs in edit mode as well as play mode, but its empty Awake does nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChangeSettings : MonoBehaviour
{
    private void Awake()
    {
    }
}
