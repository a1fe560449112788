/*
 * Moves the attached object along its own x axis at one unit per second, whatever the frame rate.
 */
using UnityEngine;

public class BoatMovement : MonoBehaviour
{
    private void Update()
    {
        transform.Translate(Time.deltaTime, 0, 0);
    }
}
