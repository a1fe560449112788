/*
 * Pans a camera rig over the ground from right-mouse drag, screen-edge or arrow-key input, and
 * zooms by changing the camera's orthographic size from the scroll wheel. Each LateUpdate casts
 * the pointer onto a horizontal plane and builds a per-frame offset, `multiplier`, from the
 * pointer or key input. It then clamps the target to the x/z bounds and eases the transform toward
 * it. AnimateTo tweens the rig to a point and suspends all input handling until the tween
 * completes. SetMinZ moves the lower z bound that the clamping uses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Camera Controller script.
/// Controls Camera position and zoom.
/// </summary>
public class CameraControls : MonoBehaviour 
{
    public Camera mainCam;

    public float pinchZoomSpeed = 0.5f;
    public float scrollZoomSpeed = 0.5f;
    private float KeyMoveSpeed = 5f;
    private float currentZoom;
    public float minZoom = 4f;
    public float maxZoom = 15f;

    /// <summary>
    /// Maps the squared ground distance the pointer moved since last frame to a drag speed.
    /// </summary>
    public AnimationCurve distanceSpeedCurve;
    private float DragSpeed;

    private Vector2 startDrag = Vector2.zero;
    public Vector2 lastTouchPos = Vector2.zero;

    /// <summary>
    /// Pointer ground hit from the previous frame, used to get the drag delta.
    /// </summary>
    public Vector3 positionLastFrame = Vector2.zero;
    public Vector3 currentPosition = Vector2.zero;

    public Vector3 direction = Vector3.zero;
    public Vector3 multiplier = Vector3.zero;
    public Vector3 finalPos = Vector3.zero;

    public float distance;
    public Text display;
    private bool isAnimating;

    /// <summary>
    /// Width in pixels of the screen-edge band that triggers edge scrolling.
    /// </summary>
    public int boundary = 5;

    public float maxX = 16f;
    public float minX = -7f;
    public float maxZ = 40.2f;
    public float minZ = -3.45f;

    public float minYRotation = -35;
    public float maxYRotation = 55;

    public float minXRotation = -7;
    public float maxXRotation = 7;

    private float touchDelay;

    private Plane m_Plane;
    public Vector3 rayHitPos;
    public bool isPointerOverButton = false;

    void Start()
    {
        // The ground is the plane y = 0 with its normal pointing up; pointer rays are intersected
        // with it.
        m_Plane = new Plane(Vector3.up, Vector3.zero);
        // Zoom starts from whatever size the camera is set to, not from minZoom.
        currentZoom = mainCam.orthographicSize;
        finalPos = transform.localPosition;

        // LateUpdate overwrites this with the mouse position before any ray is cast.
        lastTouchPos.x = Screen.width / 2;
        lastTouchPos.y = Screen.height / 2;
    }

    /// <summary>
    /// True when any UI element under the mouse is hit by the current EventSystem's raycasters.
    /// </summary>
    private bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    /// <summary>
    /// Keeps the current height and moves over 2 seconds; zoom and panning are frozen until
    /// OnComplete clears isAnimating.
    /// </summary>
    public void AnimateTo(float x, float z)
    {
        isAnimating = true;
        finalPos = new Vector3(x, transform.localPosition.y, z);
        transform.DOMove(finalPos, 2.0f).OnComplete(() => isAnimating = false);
    }

    void LateUpdate()
    {
        float deltaTime = Time.unscaledDeltaTime;
        Vector3 tempPos = transform.localPosition;
        // The early return keeps the lerp below from fighting the tween.
        if (isAnimating)
        {
            return;
        }
        direction = Vector3.zero;

        // Must run before the raycast, because CastRayAndUpdatePosition keeps the previous hit
        // point while over UI, so dragging over UI gives no movement.
        isPointerOverButton = IsPointerOverUIObject();
        lastTouchPos = Input.mousePosition;
        CastRayAndUpdatePosition();
        currentPosition = rayHitPos;

        // A fresh right-button press resets the drag state; multiplier is left as is, since
        // finalPos is rebuilt from it below.
        if (Input.GetMouseButtonDown(1))
        {
            startDrag = currentPosition;
            distance = 0;

            DragSpeed = 0f;
            finalPos = tempPos;
        }
        else if (Input.GetMouseButton(1))
        {
            // This is the squared distance, so the curve's input is in squared world units.
            distance = (currentPosition - positionLastFrame).sqrMagnitude;
            direction = (currentPosition - positionLastFrame).normalized;
            DragSpeed = distanceSpeedCurve.Evaluate(distance);
            // Moves opposite to the pointer's ground motion, so the world follows the cursor while
            // dragging.
            multiplier = direction * -DragSpeed;
            
        }
        else
        {
            bool input = false;
            // The else-if chain handles one direction per frame, checked in the order up, down,
            // left, right; any y component of forward is discarded later.
            if (Input.mousePosition.y > Screen.height - boundary || Input.GetKey(KeyCode.UpArrow))
            {
                direction += transform.forward;
                input = true;
            }
            else if (Input.mousePosition.y < boundary || Input.GetKey(KeyCode.DownArrow))
            {
                direction += -transform.forward;
                input = true;
            }
            else if (Input.mousePosition.x < boundary || Input.GetKey(KeyCode.LeftArrow))
            {
                direction += -transform.right;
                input = true;
            }
            else if (Input.mousePosition.x > Screen.width - boundary || Input.GetKey(KeyCode.RightArrow))
            {
                direction += transform.right;
                input = true;
            }
            else
            {
                input = false;
            }
            if (input)
            {
                // The double negation cancels, so the speed is 5 + currentZoom - 4: 5 at zoom 4
                // and 16 at zoom 15, so panning is faster when zoomed out.
                DragSpeed = -(KeyMoveSpeed + currentZoom - minZoom);
                multiplier = direction * -DragSpeed * 1;
            }
            else
            {
                // With no input the offset decays, giving a glide after releasing a drag; at 60
                // fps it loses about 5% per frame.
                multiplier = Vector3.Lerp(multiplier, Vector3.zero, deltaTime * 3f);
            }
        }
        // Negated so that scrolling up lowers the orthographic size and zooms in.
        float currentScrollDelta = -Input.GetAxisRaw("Mouse ScrollWheel");
        currentZoom += currentScrollDelta * scrollZoomSpeed * deltaTime;

        
        // Since the target is position plus offset and the lerp below uses t = deltaTime, the rig
        // moves about multiplier × deltaTime per frame, so multiplier works as a velocity in units
        // per second.
        finalPos = tempPos + multiplier;

        // Stored after use so the next frame's drag delta is measured from this hit point.
        positionLastFrame = currentPosition;


        if (finalPos.x > maxX)
        {
            finalPos = new Vector3(maxX, finalPos.y, finalPos.z);
        }else if (finalPos.x < minX)
        {
            finalPos = new Vector3(minX, finalPos.y, finalPos.z);
        }

        if (finalPos.z > maxZ)
        {
            finalPos = new Vector3(finalPos.x, finalPos.y, maxZ);
        }
        else if (finalPos.z < minZ)
        {
            finalPos = new Vector3(finalPos.x, finalPos.y, minZ);
        }

        // Height is kept fixed; only x and z pan.
        finalPos.y = tempPos.y;

        tempPos = Vector3.Lerp(tempPos, finalPos, deltaTime);

        // The second clamp snaps a rig that started outside the bounds, for example after SetMinZ
        // raises minZ, because the lerp only moves part of the way to the clamped target.
        if (tempPos.x > maxX)
        {
            tempPos = new Vector3(maxX, tempPos.y, tempPos.z);
        }
        else if (tempPos.x < minX)
        {
            tempPos = new Vector3(minX, tempPos.y, tempPos.z);
        }

        if (tempPos.z > maxZ)
        {
            tempPos = new Vector3(tempPos.x, tempPos.y, maxZ);
        }
        else if (tempPos.z < minZ)
        {
            tempPos = new Vector3(tempPos.x, tempPos.y, minZ);
        }

        

        transform.localPosition = tempPos;

        // Clamped after the key speed was computed, so that speed always uses last frame's clamped
        // zoom.
        if (currentZoom > maxZoom)
        {
            currentZoom = maxZoom;
        }
        if (currentZoom < minZoom)
        {
            currentZoom = minZoom;
        }

        
        mainCam.orthographicSize = currentZoom;

        display.text = "";
    }

    public void CastRayAndUpdatePosition()
    {
        if(isPointerOverButton)
        {
            return;
        }

        // If the ray misses the plane, rayHitPos keeps its previous value.
        Ray castPoint = Camera.main.ScreenPointToRay(lastTouchPos);
        float distance = 0;
        if (m_Plane.Raycast(castPoint, out distance))
        {
            Vector3 hitPoint = castPoint.GetPoint(distance);
            rayHitPos = hitPoint;
        }
    }

    /// <summary>
    /// Takes effect at the next LateUpdate clamp.
    /// </summary>
    public void SetMinZ(float value)
    {
        minZ = value;
    }
}
