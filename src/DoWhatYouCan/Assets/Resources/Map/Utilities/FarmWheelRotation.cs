/*
 * Spins the object each frame by speed times deltaTime, using windSpeed while GameController
 * reports strong winds. It uses normalSpeed otherwise, or when no controller exists.
 */
using UnityEngine;

public class FarmWheelRotation : MonoBehaviour
{
    public Rotation rotation;
    private int value;

    public float normalSpeed = 20;
    public float windSpeed = 30;

    void Start ()
    {
        
    }
	
	void Update ()
    {
        var value = 1f;
        if(GameController.GetInstance() != null)
        {
            if(GameController.GetInstance().StrongWinds())
            {
                value = Time.deltaTime * windSpeed;
            }
            else
            {
                value = Time.deltaTime * normalSpeed;
            }
        }
        else
        {
            value = Time.deltaTime * normalSpeed;
        }

        // Option z turns about the local x axis, while x and y both turn about the up axis.
        if(rotation == Rotation.z)
            transform.Rotate(value, 0, 0);
        else
            transform.Rotate(Vector3.up * value);

    }

    public enum Rotation
    {
        x,
        y,
        z,
    }
}
