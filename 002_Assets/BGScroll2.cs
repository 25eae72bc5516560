/*
 * Moves the object down 0.2 units every frame and returns it to the origin once it falls below its
 * own fixed y limit.
 */
using UnityEngine;

public class BGScroll2 : MonoBehaviour
{
    void Update()
    {
        transform.Translate(0, -0.2f, 0);

        if(transform.position.y < -32.892f)
        {
            transform.position = new Vector3(0, 0, 0);
        }
    }
}
