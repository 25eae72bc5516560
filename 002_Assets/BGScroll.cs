/*
 * Moves the object down 0.4 units every frame and snaps it back to the origin once it passes a
 * fixed low point.
 */
using UnityEngine;

public class BGScroll : MonoBehaviour
{
    void Update()
    {
        transform.Translate(0, -0.4f, 0);

        if(transform.position.y < -47.7332f)
        {
            transform.position = new Vector3(0, 0, 0);
        }
    }
}
