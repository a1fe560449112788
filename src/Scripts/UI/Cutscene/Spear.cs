/*
 * Moves a spear object along a curved arc from this component's position to a target, and shows
 * its trail only while it is in flight. Attack records the start point, the end point and a raised
 * midpoint, then sets a busy flag. Update advances a 0 to 1 step each frame and blends three lerps
 * into a point on a quadratic Bezier curve until the step reaches 1. ResetSpear, also run on
 * enable, turns the trail off and puts the spear back at the hand position.
 */
using UnityEngine;

public class Spear : MonoBehaviour
{
    public Transform obj;
    public TrailRenderer trail;
    public Transform inHandPosition;
    float currentStep = 0;
    /// <summary>
    /// currentSqDistance holds the distance passed to Attack as given, and currentHeight is that
    /// distance divided by curve.
    /// </summary>
    float currentHeight, currentSqDistance;
    Vector3 middlePoint, startPoint, endPoint;

    /// <summary>
    /// The step grows by 2 per second, so every throw lasts about half a second, whatever the
    /// distance.
    /// </summary>
    const float moveSpeed = 2f;
    /// <summary>
    /// Arc height is distance divided by this value: a distance of 40 lifts the midpoint by 2
    /// units.
    /// </summary>
    const float curve = 20;

    bool isUsing;

    private void OnEnable()
    {
        ResetSpear();
    }
    public void ResetSpear()
    {
        trail.emitting = false;
        obj.position = inHandPosition.position;
    }
    public void Attack(Vector3 target, float distance)
    {
        Debug.Log("throwing spear");

        // A second Attack during a flight is ignored, because isUsing is only cleared in Update
        // once the step reaches 1.
        if (isUsing)
        {
            Debug.Log("cannot use as already using");
            return;
        }

        isUsing = true;
        startPoint = transform.position;
        endPoint = target;

        currentSqDistance = distance;
        currentHeight = currentSqDistance / curve;

        // The control point sits halfway along the straight line and is then raised by
        // currentHeight.
        middlePoint = startPoint + (endPoint - startPoint) / 2;
        middlePoint += Vector3.up * currentHeight;

        currentStep = 0;

        trail.emitting = false;
        obj.position = inHandPosition.position;
    }
    private void Update()
    {
        if (!isUsing)
        {
            return;
        }

        // The last frame can overshoot, for example 0.98 + 0.04 = 1.02, but Vector3.Lerp clamps t
        // to 1, so the spear lands exactly on endPoint.
        if (currentStep < 1)
        {
            trail.emitting = true;
            currentStep += moveSpeed * Time.deltaTime;
            Vector3 m1 = Vector3.Lerp(startPoint, middlePoint, currentStep);
            Vector3 m2 = Vector3.Lerp(middlePoint, endPoint, currentStep);

            // Lerping between the two lerps gives the Bezier point. At step 0.5 the spear is half
            // of currentHeight above the chord's midpoint, not at the full height.
            Vector3 m3 = Vector3.Lerp(m1, m2, currentStep);
            obj.position = m3;
        }
        else
        {
            isUsing = false;
            trail.emitting = false;
        }
    }
}
