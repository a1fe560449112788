/*
 * Makes object02 follow object01 along the world X axis, measuring each by how far it has moved
 * from its position at Start. Each frame it compares the two X offsets and moves object02 only
 * while it lags behind.
 */
using UnityEngine;

public class Test : MonoBehaviour
{

    [SerializeField] private GameObject object01;
    [SerializeField] private GameObject object02;

    [SerializeField] private Vector3 offset01;
    [SerializeField] private Vector3 offset02;

    [SerializeField] private Vector3 startPos01;
    [SerializeField] private Vector3 startPos02;

    private float lastPosX;
    private float lastPosY;
    private float lastPosZ;

    private Vector3 lastPos01;
    private Vector3 lastPos02;

    [SerializeField] private bool moving;

    void Start()
    {
        startPos01 = object01.transform.position;
        startPos02 = object02.transform.position;
    }

    void Update()
    {
        offset01 = object01.transform.position - startPos01;
        offset02 = object02.transform.position - startPos02;

        // Example: offset01.x 3 and offset02.x 1 differ by more than the 0.1 tolerance with
        // object02 behind, so moving is true; once object02's offset reaches 3 it stops.
        if (Approximate.Approximately(offset01.x, offset02.x, 0.1f) || offset02.x >= offset01.x)
        {
            moving = false;
        }

        else
        {
            moving = true;
        }

        if (moving)
        {
            // Steps one world unit per frame in the direction of object01's position from the
            // origin, not scaled by deltaTime.
            object02.transform.Translate(object01.transform.position.normalized, Space.World);
        }

        lastPos01 = object01.transform.position;
        lastPos02 = object02.transform.position;
    }
}
