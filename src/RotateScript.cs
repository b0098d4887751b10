/*
 * Turns its object about Z by minus speed degrees per second, each physics step.
 */
using UnityEngine;
public class RotateScript : MonoBehaviour
{
    [Range(0, 1000)]
    public float speed;
    void FixedUpdate()
    {
        transform.Rotate(0, 0, -speed * Time.deltaTime);
    }
}
