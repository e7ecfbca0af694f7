/*
 * Each frame casts a ray downward from this object's position plus offset, limited to distance and
 * mask, draws it in red, and logs a message on a hit.
 */
using UnityEngine;

public class RayTest : MonoBehaviour
{
    [Header("머리")]
    public LayerMask mask;
    [Space(15)]
    public Vector2 offset;
    [Space(15)]
    public float distance = 0.1f;
    [Space(15)]
    public Vector2 rightLeftOffset = new Vector2(0.2f, 0);

    private void Update()
    {
        Vector2 _pos = transform.position;
        RaycastHit2D _ray = Physics2D.Raycast(_pos + offset, Vector2.down, distance, mask);
        Debug.DrawRay(_pos + offset, Vector2.down * distance, Color.red);

        if (_ray.collider != null)
        {
            print("바닥 충돌");
        }
    }
}
