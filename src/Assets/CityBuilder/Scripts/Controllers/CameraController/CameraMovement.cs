/*
 * Drives a top-down orthographic city camera rig. Each frame, Update chooses between a gamepad
 * path and a mouse-and-keyboard path. These paths pan the rig's own transform across a ground
 * plane at y = 0, spin the rotor object around Y, pitch the tilter object around X, and change the
 * camera's orthographic size. Zoom is kept as the static normalized currentZoom in 0..1, which
 * maps linearly onto minZoom..maxZoom. Pan positions are clamped to minXpos..maxXpos in x and
 * minYpos..maxYpos in z. Drag methods raycast the pointer onto the plane and share hitPoint,
 * oldRayPos and scanOldRay as the drag anchor. DOTween animations set isAnimating, which stops
 * Update from handling most input until they finish.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CameraMovement : MonoBehaviour
{
    [SerializeField] private bool negateHitPoint = false;
    /// <summary>
    /// Normalized sensitivity; the CurrentSensitivity getter maps it onto
    /// minMoveSpeedPC..maxMoveSpeedPC.
    /// </summary>
    [Range(0, 1)] [SerializeField] private float currentSensitivity = 0.5f;
    [Space(10)]
    public float smoot = 0.04f;

    [Header("Components")]
    public Camera cam;
    /// <summary>
    /// Yawed around Y for heading; every rotate method clamps its world Y euler angle to
    /// minYRot..maxYRot.
    /// </summary>
    public GameObject rotor;
    /// <summary>
    /// Pitched by writing its local X euler angle from the negated rotX (touch) or mRotY (mouse and
    /// gamepad).
    /// </summary>
    public GameObject tilter;

    [Space(20)]
    [Header("Movement")]
    public float mobileMoveSpeed = 7;
    /// <summary>
    /// Overwritten every frame in Update with CurrentSensitivity, so the Inspector value only holds
    /// until the first frame.
    /// </summary>
    public float editorMoveSpeed = 7;
    /// <summary>
    /// Step size used only by ControllerDragUsingCorners when the virtual cursor sits in the edge
    /// band.
    /// </summary>
    public float editorMoveSpeedController = 20;
    [Space(10)]
    public bool disableCameraDrag = false;
    [Space(10)]
    bool scanOldRay = true;
    bool editorScanOldRay = true;
    /// <summary>
    /// Ground point where the current drag was anchored; hitPoint minus this gives the drag offset.
    /// </summary>
    Vector3 oldRayPos = new Vector3(0, 0, 0);
    //Mouse Motion
    public int boundary = 5;
    /// <summary>
    /// Kept across frames so panning eases out: while no direction is held, it decays toward zero
    /// instead of stopping at once.
    /// </summary>
    Vector3 multiplier;

    [Space(20)]
    [Header("Rotation")]
    public float mobileRotSpeed = 2.4f;
    public float editorRotSpeed = 4f;
    /// <summary>
    /// Holds one frame's horizontal rotate input; it is reset to 0 right after being applied.
    /// </summary>
    float mRotX;
    /// <summary>
    /// Mouse and gamepad tilt angle, stored negative and clamped to -maxRot..-minRot; the tilter
    /// gets its negation.
    /// </summary>
    float mRotY;

    public float mobileZoomSpeed = 0.01f;
    public float editorZoomSpeed = 1;
    [Space(10)]
    public float minZoom = 30f;
    public float maxZoom = 100f;
    /// <summary>
    /// A pinch only counts if at least one finger's vertical delta this frame stays within plus or
    /// minus this many pixels.
    /// </summary>
    public float maxMovementY = 1000f;
    [Space(10)]
    public float minMovement = 0;
    /// <summary>
    /// Touch tilt angle, same negative convention as mRotY but kept separately.
    /// </summary>
    private float rotX;

    [Space(20)]
    [Header("Tilt")]
    public float mobileTiltSpeed = 4f;
    public float editorTiltSpeed = 1f;
    [Space(10)]
    public float minRot = 30f;
    public float maxRot = 90f;
    /// <summary>
    /// Midpoint of the two fingers on the previous tilt frame; scanOld asks for it to be re-taken
    /// on the next tilt.
    /// </summary>
    Vector2 oldMidPoint = new Vector2(0, 0);
    bool scanOld = true;

    /// <summary>
    /// Debounced copy of hoveredStatus: it goes true at once, but falls back to false only after
    /// timer runs out.
    /// </summary>
    public bool isPointerOverButton;
    /// <summary>
    /// Set while an AnimateTo or ZoomTo tween runs; Update returns early while it is true.
    /// </summary>
    public bool isAnimating = false;
    /// <summary>
    /// These fields form the hover debounce state in Update; touchCount here counts hover entries,
    /// not screen touches.
    /// </summary>
    [SerializeField] public bool hoveredStatus;
    [SerializeField] public bool firstTouch;
    [SerializeField] public int touchCount;
    [SerializeField] public float timer = 0.2f;
    [SerializeField] public float initTime = 0.2f;
    public bool CursorOverButton;

    [Header("Clamped Positions of Camera")]
    public float minXpos;
    public float maxXpos;
    public float minYpos;
    public float maxYpos;
    /// <summary>
    /// Yaw limits compared against eulerAngles.y, which Unity reports in 0..360.
    /// </summary>
    public float minYRot = 25;
    public float maxYRot = 65;

    [SerializeField] private float rAnalogSpeed = 2;
    [Header("Controller")]
    [SerializeField] private float horizontalAxis;
    [SerializeField] private float verticalAxis;
    /// <summary>
    /// Target position for analog and D-pad panning; input moves this point and the transform eases
    /// toward it.
    /// </summary>
    [SerializeField] private Vector3 grossPosition;
    [SerializeField] private float minGrossV;
    [SerializeField] private float maxGrossV;
    [SerializeField] private float minGrossH;
    [SerializeField] private float maxGrossH;
    /// <summary>
    /// Rate for easing toward grossPosition, multiplied by unscaled delta time, so it runs even
    /// when time scale is 0.
    /// </summary>
    [SerializeField] private float analogLerp = 4f;
    [SerializeField] private float value;

    [SerializeField] private bool border = false;
    [SerializeField] private float controllerZoomLerp = 4f;
    /// <summary>
    /// Divisor that scales raw trigger values down before they change currentZoom.
    /// </summary>
    [SerializeField] private float triggerFilter = 200000;
    [SerializeField] private float zoomFactor;
    [SerializeField] private bool buttonZoomActive;
    [SerializeField] private float zoomInputCont;

    [SerializeField] private BuildingPlacementUI buildingPlacementUI;

    /// <summary>
    /// Static, so every instance shares one zoom value and other code can read it through
    /// CurrentZoom without a reference.
    /// </summary>
    [Space(20)] [Header("Zoom")] [Range(0, 1)] private static float currentZoom = 0.5f;

    /// <summary>
    /// Direction flag for StepZoom's cycle; together with currentZoomLevel it decides which level
    /// comes next.
    /// </summary>
    [SerializeField] private bool zoomIn = true;
    [SerializeField] private int zoomsteps = 3;

    [SerializeField] private ZoomLevel currentZoomLevel;

    /// <summary>
    /// Marker moved and clamped by the swipe helpers, and used as a look-at target for arrowObject.
    /// </summary>
    public GameObject destinationPosition;
    float distanceDest;
    private bool startedAlready;
    [SerializeField] private GameObject arrowObject;

    [SerializeField]
    private float keyboardSensitivity = 8;

    [SerializeField]
    private bool stopclamp = false;

    /// <summary>
    /// Latest point where a pointer ray met the ground plane, updated by the drag methods.
    /// </summary>
    public Vector3 hitPoint;

    [SerializeField]
    private Vector3 mousePosition;

    /// <summary>
    /// Set by ResetRay; the next drag frame with the pointer off UI throws away its offset so the
    /// camera does not jump.
    /// </summary>
    public bool recentlyBuilt;
    public Ray screenPointRay;
    /// <summary>
    /// Squared length of the last drag offset; after the mouse button is released, EditorCameraDrag
    /// lowers it by 1 per frame.
    /// </summary>
    public float distance;

    [Space(10)]
    Plane m_Plane;

    public static float CurrentZoom
    {
        get
        {
            return currentZoom;
        }
    }

    /// <summary>
    /// The getter returns a speed, but the setter stores the raw normalized value. With min 5, max
    /// 15 and a stored value of 0.5, the getter returns 5 + 10 * 0.5 = 10. Callers must pass 0..1
    /// to the setter; it does not clamp.
    /// </summary>
    public float CurrentSensitivity
    {
        get
        {
            return minMoveSpeedPC + (maxMoveSpeedPC - minMoveSpeedPC) * currentSensitivity;
        }

        set
        {
            currentSensitivity = value;
        }
    }
    [SerializeField]
    float minMoveSpeedPC;
    [SerializeField]
    float maxMoveSpeedPC;

    [SerializeField] private float minMoveSpeediOS, maxMoveSpeediOS;

    /// <summary>
    /// Must run before the first Update, because the drag methods raycast against m_Plane and the
    /// tilt methods start from rotX and mRotY.
    /// </summary>
    private void Start()
    {
        m_Plane = new Plane(Vector3.up, Vector3.zero);

        // Seeds both tilt angles from the tilter's current pitch, so the first tilt input
        // continues from the scene pose instead of snapping.
        rotX = -tilter.transform.localEulerAngles.x;
        mRotY = rotX;

        // A saved sensitivity wins; otherwise the gamepad default is used for all input modes.
        if (PlayerPrefs.HasKey(Settings.cameraSensitivity))
        {
            CurrentSensitivity = PlayerPrefs.GetFloat(Settings.cameraSensitivity);
        }
        else
        {
            CurrentSensitivity = Settings.defaultGamepadSensitivity;
        }
    }

    /// <summary>
    /// Runs once per frame and routes input to one movement path. Keyboard panning runs before the
    /// UI check, so arrow and WASD panning works even with the cursor over a button.
    /// </summary>
    void Update()
    {
        // Records the press position; IsPointerOverUIObject tests this stored position, not the
        // live mouse, and after release it tests (0,0).
        if (Input.GetMouseButtonDown(0))
        {
            mousePosition = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            mousePosition = Vector3.zero;
        }

        // Refreshed before the isAnimating return, so it stays current during tweens.
        editorMoveSpeed = CurrentSensitivity;

        if (isAnimating)
        {
            return;
        }
        DebugOnScreen.touchCount = touchCount.ToString();
        DebugOnScreen.timer = timer.ToString();
        DebugOnScreen.initTime = initTime.ToString();

        // The first frame over UI starts the debounce: the timer is reset and one hover entry is
        // counted.
        hoveredStatus = IsPointerOverUIObject();
        if (hoveredStatus && firstTouch == false)
        {
            firstTouch = true;
            timer = initTime;
            touchCount = 0;
            touchCount++;
        }

        // After leaving UI, isPointerOverButton stays true until the timer drops below 0, about
        // initTime seconds of unscaled time (0.2 s by default), so a click on a button does not
        // also start a camera drag.
        if (hoveredStatus == false && touchCount > 0)
        {
            firstTouch = false;
            if (timer < 0)
            {
                timer = initTime;
                isPointerOverButton = hoveredStatus;
                touchCount = 0;
            }
            else
            {
                timer -= Time.unscaledDeltaTime;
            }
        }
        else
        {
            // On UI, or with no pending entry, the flag follows hoveredStatus at once.
            isPointerOverButton = hoveredStatus;
        }

        CursorOverButton = CursorHoverAction.GetInstance().isPointerOverUIObject;

        if (!DetectGamepad.GetInstance().GamepadEnabled())
        {
            KeyboardDrag();
        }

        // With the mouse over UI, all mouse camera input stops; the gamepad path ignores this and
        // keeps running.
        if (CursorOverButton && !DetectGamepad.GetInstance().GamepadEnabled())
        {
            return;
        }

        if (DetectGamepad.GetInstance().GamepadEnabled())
        {
            ControllerMovement();
        }
        else
        {
            // The debounced flag only blocks dragging; zoom, tilt and rotate still run over
            // buttons.
            MouseKeyboardMovement(isPointerOverButton);
        }
    }

    //Mixture of Keyboard + Mouse Controls for Map Editor and Standalone
    void MouseKeyboardMovement(bool disableDrag)
    {
        // Drag runs first so hitPoint is fresh before the other steps; zoom, tilt and rotate do
        // not read it.
        if (!disableDrag)
        {
            EditorCameraDrag();
        }

        EditorCameraZoom();
        EditorCameraTilt();
        EditorCameraRotate();
    }

    //Remote Controls for tvOS clone, atm is not being used since it was replaced by the Controller Mode
    void TVRemoteMovement()
    {
        ControllerDragUsingCorners();

        ControllerCameraZoom();
    }

    //Controls for Controller
    void ControllerMovement()
    {
        ControllerDragUsingCorners();

        ControllerCameraZoom();
        ControllerCameraTilt();
        ControllerCameraRotate();
    }

    //Controls for Mobile
    void MobileCameraMovement()
    {
        MobileCameraDrag();
        MobileCameraZoom();
        MobileCameraTilt();
        MobileCameraRotate();
    }

    //Control for Camera Dragging in Mobile
    private void MobileCameraDrag()
    {

        DebugOnScreen.oldRayToEdit = oldRayPos.ToString();
        DebugOnScreen.currentRayToEdit = hitPoint.ToString();
        DebugOnScreen.distanceToEdit = distance.ToString();
        DebugOnScreen.currentOptionToEdit = MainBarUI.GetInstance().currentOption.ToString();

        Touch touch;

        //IF ONE TOUCH
        if (Input.touchCount == 1)
        {
            touch = Input.GetTouch(0);
            screenPointRay = cam.ScreenPointToRay(touch.position);

            float enter = 0.0f;

            if (m_Plane.Raycast(screenPointRay, out enter))
            {
                //Get the point that is clicked
                hitPoint = screenPointRay.GetPoint(enter);

                if (scanOldRay)
                {
                    oldRayPos = hitPoint;
                    scanOldRay = false;
                }

                // The anchor stays fixed while the rig moves, so with smoot 0.04 and
                // mobileMoveSpeed 7 each frame removes 0.28 of the remaining offset. An offset of
                // 10 becomes 7.2, then 5.184, and the ground point under a still finger eases back
                // to where it was first touched, unless a clamp stops the rig.
                Vector3 hitDifference = hitPoint - oldRayPos;
                hitDifference.y = 0;

                if (recentlyBuilt && isPointerOverButton == false)
                {
                    recentlyBuilt = false;
                    hitDifference = Vector3.zero;
                }

                distance = hitDifference.sqrMagnitude;

                if (disableCameraDrag == false)
                {
                    transform.Translate(-hitDifference * smoot * mobileMoveSpeed, Space.World);
                    if (!stopclamp)
                    {
                        // The clamp also pins the rig's y to 0.
                        transform.position = new Vector3(Mathf.Clamp(transform.position.x, minXpos, maxXpos), 0, Mathf.Clamp(transform.position.z, minYpos, maxYpos));
                    }
                }

            }
        }
        else if (Input.touchCount > 1) // More than one touch or none
        {
            touch = new Touch();
            // A second finger ends the drag; re-anchoring makes the next single touch start
            // without a jump.
            scanOldRay = true;
        }
        else if (Input.touchCount == 0) // More than one touch or none
        {
            scanOldRay = true;
            oldRayPos = new Vector3(0, 0, 0);
            distance = 0;
        }
    }

    /// <summary>
    /// Called after a placement; recentlyBuilt makes the next drag frame discard its offset.
    /// </summary>
    public void ResetRay()
    {
        hitPoint = new Vector3(0, 0, 0);
        recentlyBuilt = true;
    }

    /// <summary>
    /// Moves destinationPosition one unit along the normalized swipe direction while the current
    /// hit lies more than 4 units from the drag anchor. A zero swipe vector normalizes to zero and
    /// leaves it in place. A swipe counts as started once the squared drag length exceeds 4.
    /// </summary>
    private void PutAnObjectAtSwipeDirection(Vector3 swipeVector, System.Action<bool, Vector3> callback)
    {
        var newDirection = Vector3.Normalize(swipeVector);
        var travelPoint = destinationPosition.transform.position + newDirection;

        DebugOnScreen.travelPosToEdit = travelPoint.ToString();
        distanceDest = Vector3.Distance(travelPoint, transform.position);

        bool isOnCorrectPoint = false;

        if(Vector3.Distance(oldRayPos, hitPoint) > 4.0f)
        {
            isOnCorrectPoint = true;
        }


        if (isOnCorrectPoint)
        {
            destinationPosition.transform.position = travelPoint;
        }
        else if (isOnCorrectPoint == false && startedAlready == true)
        {
            scanOldRay = true;
            oldRayPos = new Vector3(0, 0, 0);
            distanceDest = 0;
            startedAlready = false;
        }

        if (startedAlready == false && distance > 4)
        {
            startedAlready = true;
        }

        // The marker is clamped to the same pan bounds as the camera and pinned to y = 0 before
        // the callback sees it.
        destinationPosition.transform.position = new Vector3(Mathf.Clamp(destinationPosition.transform.position.x, minXpos, maxXpos), 0,
                           Mathf.Clamp(destinationPosition.transform.position.z, minYpos, maxYpos));

        callback(isOnCorrectPoint, destinationPosition.transform.position);
    }

    /// <summary>
    /// Yaws arrowObject so its local +X axis points at destinationPosition in the XZ plane.
    /// </summary>
    private void LookAtASpecificPoint()
    {
        Vector3 target = Camera.main.ScreenToWorldPoint(Input.mousePosition);


        Vector2 from = new Vector2(destinationPosition.transform.position.x, destinationPosition.transform.position.z);

        Vector2 to = new Vector2(arrowObject.transform.position.x, arrowObject.transform.position.z);

        Vector2 dir = from - to;

        Vector3 dirNormalized = dir.normalized;

        // Atan2 gives a counter-clockwise angle seen from above, while a positive Unity Y rotation
        // turns clockwise, hence the negation. A target straight along +Z gives an angle of 90 and
        // a yaw of -90. A zero direction gives a yaw of 0.
        var angle = Mathf.Atan2(dirNormalized.y, dirNormalized.x) * Mathf.Rad2Deg;

        Quaternion target_rotation = Quaternion.Euler(0, angle * -1, 0);

        arrowObject.transform.rotation = target_rotation;

    }

    /// <summary>
    /// Same yaw math, aimed at hitPoint; the rotation is reported to the callback before it is
    /// applied to the arrow.
    /// </summary>
    private void LookaAtDirectionSwipe(System.Action<Quaternion> swipeRotation)
    {
        Vector3 target = Camera.main.ScreenToWorldPoint(Input.mousePosition);


        Vector2 from = new Vector2(hitPoint.x, hitPoint.z);

        Vector2 to = new Vector2(arrowObject.transform.position.x, arrowObject.transform.position.z);

        Vector2 dir = from - to;

        Vector3 dirNormalized = dir.normalized;

        var angle = Mathf.Atan2(dirNormalized.y, dirNormalized.x) * Mathf.Rad2Deg;

        Quaternion target_rotation = Quaternion.Euler(0, angle * -1, 0);

        swipeRotation(target_rotation);

        arrowObject.transform.rotation = target_rotation;

    }

    /// <summary>
    /// Computes the yaw from destinationPosition toward hitPoint and applies it to arrowObject,
    /// which is not the object the direction starts from.
    /// </summary>
    void GenericLookAtSwipe(System.Action<Quaternion> swipeRotation)
    {
        Vector3 target = Camera.main.ScreenToWorldPoint(Input.mousePosition);


        Vector2 from = new Vector2(hitPoint.x, hitPoint.z);

        Vector2 to = new Vector2(destinationPosition.transform.position.x, destinationPosition.transform.position.z);

        Vector2 dir = from - to;

        Vector3 dirNormalized = dir.normalized;

        var angle = Mathf.Atan2(dirNormalized.y, dirNormalized.x) * Mathf.Rad2Deg;

        Quaternion target_rotation = Quaternion.Euler(0, angle * -1, 0);

        swipeRotation(target_rotation);

        arrowObject.transform.rotation = target_rotation;

    }

    //Control for Camera Zooming in Mobile
    private void MobileCameraZoom()
    {
        if (Input.touchCount > 1)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            if (deltaMagnitudeDiff > minMovement || deltaMagnitudeDiff < -minMovement)
            {

                if ((touchZero.deltaPosition.y < maxMovementY && touchZero.deltaPosition.y > -maxMovementY)
                    || (touchOne.deltaPosition.y < maxMovementY && touchOne.deltaPosition.y > -maxMovementY))
                {
                    // Rescales the pixel change to a 1080-pixel-high screen. On a 2160-high
                    // screen, 100 px counts as 50, giving a zoom change of 50 * 0.01 * 0.04 = 0.02
                    // with the default speeds.
                    deltaMagnitudeDiff = ((deltaMagnitudeDiff / Screen.height) * 1080f);
                    currentZoom += deltaMagnitudeDiff * mobileZoomSpeed * smoot;

                    if (currentZoom > 1)
                    {
                        currentZoom = 1;
                    }

                    if (currentZoom < 0)
                    {
                        currentZoom = 0;
                    }
                    // Set directly with no easing, unlike the mouse and controller zoom.
                    cam.orthographicSize = minZoom + ((maxZoom - minZoom) * currentZoom);
                }
            }
        }
    }

    //Control for Camera Tilt in Mobile
    private void MobileCameraTilt()
    {
        if (Input.touchCount > 1)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            if ((touchZero.deltaPosition.y > 0 && touchOne.deltaPosition.y > 0) || (touchZero.deltaPosition.y < 0 && touchOne.deltaPosition.y < 0))
            {

                Vector2 mid = (touchZero.position + touchOne.position) / 2.0f;
                // The first tilt frame only sets the reference midpoint, so it adds no tilt.
                // scanOld is reset only when all fingers lift.
                if (scanOld)
                {
                    oldMidPoint = mid;
                    scanOld = false;
                }

                mid = (touchZero.position + touchOne.position) / 2.0f;
                Vector2 move = mid - oldMidPoint;
                oldMidPoint = mid;

                // Rescaled to a 1080-pixel-high screen, like the pinch.
                move.y = ((move.y / Screen.height) * 1080);

                rotX += (move.y) * smoot * mobileTiltSpeed;
                rotX = Mathf.Clamp(rotX, -maxRot, -minRot);
                tilter.transform.localEulerAngles = new Vector3(-rotX, 0, 0);
            }
        }
        else if (Input.touchCount == 0)
        {
            scanOld = true;
        }
    }


    //Control for Camera Rotation in Mobile
    private void MobileCameraRotate()
    {
        if (Input.touchCount > 1)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            float move;

            Touch leftTouch = new Touch();
            Touch rightTouch = new Touch();

            // Sorts the touches by x. If both have the same x, both stay default Touches with zero
            // deltas, the first branch below applies with a move of 0, and no rotation happens.
            if (touchZero.position.x < touchOne.position.x)
            {
                leftTouch = touchZero;
                rightTouch = touchOne;
            }
            else if (touchZero.position.x > touchOne.position.x)
            {
                leftTouch = touchOne;
                rightTouch = touchZero;
            }

            // Left finger up and right finger down yaws negatively; the mirror case yaws
            // positively.
            if (leftTouch.deltaPosition.y >= 0 && rightTouch.deltaPosition.y <= 0)
            {
                move = (Mathf.Abs(leftTouch.deltaPosition.y) + Mathf.Abs(rightTouch.deltaPosition.y)) / Screen.height * 1080f;
                rotor.transform.Rotate(0, -move * smoot * mobileRotSpeed, 0);
            }
            else if (leftTouch.deltaPosition.y <= 0 && rightTouch.deltaPosition.y >= 0)
            {
                move = (Mathf.Abs(leftTouch.deltaPosition.y) + Mathf.Abs(rightTouch.deltaPosition.y)) / Screen.height * 1080f;
                rotor.transform.Rotate(0, move * smoot * mobileRotSpeed, 0);
            }

            // The clamp runs on every two-finger frame, including pinch and tilt frames, so the
            // yaw always stays within minYRot..maxYRot.
            if (rotor.transform.rotation.eulerAngles.y < minYRot)
            {
                rotor.transform.rotation = Quaternion.Euler(rotor.transform.rotation.eulerAngles.x, minYRot, rotor.transform.rotation.eulerAngles.z);
            }
            if (rotor.transform.rotation.eulerAngles.y > maxYRot)
            {
                rotor.transform.rotation = Quaternion.Euler(rotor.transform.rotation.eulerAngles.x, maxYRot, rotor.transform.rotation.eulerAngles.z);
            }
        }
    }

    //Control for Camera Dragging in PC
    private void KeyboardAndMouseDrag()
    {
        bool move = false;
        Vector3 direction = Vector3.zero;

        if (Input.mousePosition.y > Screen.height - boundary || Input.GetKey(KeyCode.UpArrow))
        {
            direction += transform.forward;
            move = true;
        }
        else if (Input.mousePosition.y < boundary || Input.GetKey(KeyCode.DownArrow))
        {
            direction += -transform.forward;
            move = true;
        }
        else if (Input.mousePosition.x < boundary || Input.GetKey(KeyCode.LeftArrow))
        {
            direction += -transform.right;
            move = true;
        }
        else if (Input.mousePosition.x > Screen.width - boundary || Input.GetKey(KeyCode.RightArrow))
        {
            direction += transform.right;
            move = true;
        }

        if (move)
        {
            // Speed grows with sensitivity and with zoom-out. With smoot 0.04, sensitivity 10 and
            // zoom 0.5, this is 0.04 * 12.5 = 0.5, and the translate below moves 0.5 * 0.04 * 10 =
            // 0.2 units in that frame.
            float time = smoot * (CurrentSensitivity + 5 * currentZoom);
            multiplier = direction * time;
        }
        else
        {
            // Without input, the carried step keeps 88% of itself each frame (lerp by 0.12), so
            // the pan coasts to a stop.
            multiplier = Vector3.Lerp(multiplier, Vector3.zero, smoot * 3);
        }
        transform.Translate(multiplier * smoot * CurrentSensitivity, Space.World);
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, minXpos, maxXpos), 0,
                             Mathf.Clamp(transform.position.z, minYpos, maxYpos));



        // Re-anchors the drag at the pointer's ground point so a later drag starts from here.
        screenPointRay = Camera.main.ScreenPointToRay(Input.mousePosition);

        float enter = 0.0f;

        if (m_Plane.Raycast(screenPointRay, out enter))
        {
            //Get the point that is clicked
            hitPoint = screenPointRay.GetPoint(enter);
            oldRayPos = hitPoint;
        }
    }

    //For Standalone and Map Editor
    private void KeyboardDrag()
    {
        if (PcShortcuts.GetInstance().IsInputFieldSelected())
        {
            return;
        }

        if (PcShortcuts.GetInstance().IsPauseActive())
        {
            return;
        }

        if (PcShortcuts.GetInstance().IsPlayingReplay())
        {
            return;
        }

        bool move = false;
        Vector3 direction = Vector3.zero;

        if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
        {
            direction += transform.forward;
            move = true;
        }
        else if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
        {
            direction += -transform.forward;
            move = true;
        }
        else if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
        {
            direction += -transform.right;
            move = true;
        }
        else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
        {
            direction += transform.right;
            move = true;
        }


        if (move)
        {
            float time = smoot * (CurrentSensitivity + 5 * currentZoom);
            multiplier = direction * time;
        }
        else
        {
            multiplier = Vector3.Lerp(multiplier, Vector3.zero, smoot * 3);
        }



        // Same easing as KeyboardAndMouseDrag, but the final factor is keyboardSensitivity, so the
        // arrow keys do not use CurrentSensitivity twice.
        transform.Translate(multiplier * smoot * keyboardSensitivity, Space.World);
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, minXpos, maxXpos), 0,
                             Mathf.Clamp(transform.position.z, minYpos, maxYpos));
    }

    //Control for Border Camera Dragging in PC
    private void MouseDrag()
    {
        bool move = false;
        Vector3 direction = Vector3.zero;
        float time;

        var mousePosition = Input.mousePosition;
        DebugOnScreen.mousePosX = mousePosition.x.ToString();
        DebugOnScreen.borderRight = (Screen.width - boundary).ToString();

        if (Input.mousePosition.y > (Screen.height - boundary))
        {
            Debug.Log("<color=red>Alex : Towards up </color>");
            direction += transform.forward;
            move = true;
        }
        else if (Input.mousePosition.y < boundary)
        {
            Debug.Log("<color=red>Alex : Towards down </color>");
            direction += -transform.forward;
            move = true;
        }
        else if (Input.mousePosition.x < boundary)
        {
            Debug.Log("<color=red>Alex : Towards left </color>");
            direction += -transform.right;
            move = true;
        }
        else if (Input.mousePosition.x > (Screen.width - boundary))
        {
            Debug.Log("<color=red>Alex : Towards right </color>");
            direction += transform.right;
            move = true;
        }
        else
        {
            move = false;
        }

        if (move)
        {
            time = smoot * (editorMoveSpeed + 5 * currentZoom);
            multiplier = direction * time;
        }
        else
        {
            multiplier = Vector3.Lerp(multiplier, Vector3.zero, smoot * 3);
        }
        transform.Translate(multiplier * smoot * editorMoveSpeed, Space.World);
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, minXpos, maxXpos), 0,
                             Mathf.Clamp(transform.position.z, minYpos, maxYpos));

        screenPointRay = Camera.main.ScreenPointToRay(Input.mousePosition);

        float enter = 0.0f;

        if (m_Plane.Raycast(screenPointRay, out enter))
        {
            //Get the point that is clicked
            hitPoint = screenPointRay.GetPoint(enter);
            oldRayPos = hitPoint;
        }
    }


    /// <summary>
    /// Edge-band panning like MouseDrag, at a quarter of the speed while the main bar is in Build
    /// mode (a speed of 10 becomes 2.5).
    /// </summary>
    private void MouseDragtvOS()
    {
        bool move = false;
        Vector3 direction = Vector3.zero;
        float time;
        float moveTheCam = editorMoveSpeed;

        if (MainBarUI.GetInstance().currentOption == MainBarOptions.Build)
        {
            moveTheCam = moveTheCam / 4;
        }

        if (Input.mousePosition.y > Screen.height - boundary)
        {
            direction += transform.forward;
            move = true;
        }
        else if (Input.mousePosition.y < boundary)
        {
            direction += -transform.forward;
            move = true;
        }
        else if (Input.mousePosition.x < boundary)
        {
            direction += -transform.right;
            move = true;
        }
        else if (Input.mousePosition.x > Screen.width - boundary)
        {
            direction += transform.right;
            move = true;
        }
        else
        {
            move = false;
        }

        if (move)
        {
            time = smoot * (moveTheCam + 5 * currentZoom);
            multiplier = direction * time;
        }
        else
        {
            multiplier = Vector3.Lerp(multiplier, Vector3.zero, smoot * 3);
        }
        transform.Translate(multiplier * smoot * moveTheCam, Space.World);
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, minXpos, maxXpos), 0,
                             Mathf.Clamp(transform.position.z, minYpos, maxYpos));

        screenPointRay = Camera.main.ScreenPointToRay(Input.mousePosition);

        float enter = 0.0f;

        if (m_Plane.Raycast(screenPointRay, out enter))
        {
            //Get the point that is clicked
            hitPoint = screenPointRay.GetPoint(enter);
            oldRayPos = hitPoint;
        }
    }

    //Control for Border Camera Dragging in Controller
    private void ControllerDrag()
    {
        screenPointRay = Camera.main.ScreenPointToRay(CursorMovement.CursorObject.transform.position);

        Vector3 direction = Vector3.zero;

        verticalAxis = ControllerInput.GetInstance().leftAnalogVertical * -1;
        horizontalAxis = ControllerInput.GetInstance().leftAnalogHorizontal;

        if (verticalAxis > 0.1 || verticalAxis < -0.1)
        {
            grossPosition += transform.forward * verticalAxis * rAnalogSpeed;
        }

        if (horizontalAxis > 0.1 || horizontalAxis < -0.1)
        {
            grossPosition += transform.right * horizontalAxis * rAnalogSpeed;
        }

        // The target is clamped, rather than the transform, so the eased position never heads
        // outside the bounds.
        grossPosition = new Vector3(Mathf.Clamp(grossPosition.x, minXpos, maxXpos), 0,
                             Mathf.Clamp(grossPosition.z, minYpos, maxYpos));

        // Eases a fraction of the way each frame: at 60 fps with analogLerp 4, about 0.064 of the
        // remaining gap.
        transform.position = Vector3.Lerp(transform.position, grossPosition, analogLerp * Time.unscaledDeltaTime);

        screenPointRay = Camera.main.ScreenPointToRay(CursorMovement.CursorObject.transform.position);

        float enter = 0.0f;

        if (m_Plane.Raycast(screenPointRay, out enter))
        {
            //Get the point that is clicked
            hitPoint = screenPointRay.GetPoint(enter);
            oldRayPos = hitPoint;
        }
    }

    //Control for Border Camera Dragging in Controller
    private void ControllerDragUsingCorners()
    {
        bool move = false;
        Vector3 direction = Vector3.zero;
        Transform cursor = CursorMovement.CursorObject.transform;

        if (cursor.position.y > Screen.height - boundary)
        {
            direction += transform.forward;
            move = true;
        }
        else if (cursor.position.y < boundary)
        {
            direction += -transform.forward;
            move = true;
        }
        else if (cursor.position.x < boundary)
        {
            direction += -transform.right;
            move = true;
        }
        else if (cursor.position.x > Screen.width - boundary)
        {
            direction += transform.right;
            move = true;
        }
        else
        {
            move = false;
        }

        if (move)
        {
            // The step size uses editorMoveSpeedController, while the translate below scales by
            // editorMoveSpeed.
            float time = smoot * (editorMoveSpeedController + 5 * currentZoom);
            multiplier = direction * time;
        }
        else
        {
            multiplier = Vector3.Lerp(multiplier, Vector3.zero, smoot * 3);
        }
        transform.Translate(multiplier * smoot * editorMoveSpeed, Space.World);
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, minXpos, maxXpos), 0,
                             Mathf.Clamp(transform.position.z, minYpos, maxYpos));

        screenPointRay = Camera.main.ScreenPointToRay(cursor.position);

        float enter = 0.0f;

        if (m_Plane.Raycast(screenPointRay, out enter))
        {
            //Get the point that is clicked
            hitPoint = screenPointRay.GetPoint(enter);
            oldRayPos = hitPoint;
        }
    }

    //Control for Border Camera Dragging in Controller - DPad
    private void ControllerDragDPad()
    {

        screenPointRay = Camera.main.ScreenPointToRay(CursorMovement.CursorObject.transform.position);

        Vector3 direction = Vector3.zero;

        verticalAxis = ControllerInput.GetInstance().dPadVertical;
        horizontalAxis = ControllerInput.GetInstance().dPadHorizontal;

        if (verticalAxis > 0.1 || verticalAxis < -0.1)
        {
            grossPosition += transform.forward * verticalAxis * rAnalogSpeed;
        }

        if (horizontalAxis > 0.1 || horizontalAxis < -0.1)
        {
            grossPosition += transform.right * horizontalAxis * rAnalogSpeed;
        }

        grossPosition = new Vector3(Mathf.Clamp(grossPosition.x, minXpos, maxXpos), 0,
                             Mathf.Clamp(grossPosition.z, minYpos, maxYpos));

        transform.position = Vector3.Lerp(transform.position, grossPosition, analogLerp * Time.unscaledDeltaTime);

        screenPointRay = Camera.main.ScreenPointToRay(CursorMovement.CursorObject.transform.position);

        float enter = 0.0f;

        if (m_Plane.Raycast(screenPointRay, out enter))
        {
            //Get the point that is clicked
            hitPoint = screenPointRay.GetPoint(enter);
            oldRayPos = hitPoint;
        }
    }

    //Original Editor Camera Drag
    private void EditorCameraDrag()
    {

        DebugOnScreen.oldRayToEdit = oldRayPos.ToString();
        DebugOnScreen.currentRayToEdit = hitPoint.ToString();
        DebugOnScreen.distanceToEdit = distance.ToString();
        DebugOnScreen.currentOptionToEdit = MainBarUI.GetInstance().currentOption.ToString();

        Vector2 pos = Input.mousePosition;
        screenPointRay = cam.ScreenPointToRay(pos);

        float enter = 0.0f;

        Vector3 hitDifference = new Vector3();

        if (m_Plane.Raycast(screenPointRay, out enter)){
            hitPoint = screenPointRay.GetPoint(enter);
        }

        if (Input.GetMouseButton(0))
        {
            // IF is clicking
            if (m_Plane.Raycast(screenPointRay, out enter))
            {
                if (scanOldRay)
                {
                    oldRayPos = hitPoint;
                    scanOldRay = false;
                }

                hitDifference = hitPoint - oldRayPos;

                hitDifference.y = 0;

                if (recentlyBuilt && isPointerOverButton == false)
                {
                    recentlyBuilt = false;
                    hitDifference = Vector3.zero;
                }

                distance = hitDifference.sqrMagnitude;

                if (disableCameraDrag == false)
                {
                    // Shares mobileMoveSpeed with the touch drag, so both feel the same.
                    transform.Translate(-hitDifference * smoot * mobileMoveSpeed, Space.World);

                    if (!stopclamp)
                    {
                        transform.position = new Vector3(Mathf.Clamp(transform.position.x, minXpos, maxXpos), 0,
                        Mathf.Clamp(transform.position.z, minYpos, maxYpos));
                    }
                }
            }
        }
        else
        {
            // If stop clicking
            scanOldRay = true;
            oldRayPos = new Vector3(0, 0, 0);
            // After release, distance falls by 1 per frame and is then floored at 0. For example
            // 2.5 becomes 1.5, 0.5, -0.5 and then 0.
            if (distance > 0)
            {
                distance--;
            }
            else if (distance < 0)
            {
                distance = 0;
            }
        }
    }

    //Original Editor Camera Zoom
    private void EditorCameraZoom()
    {
        if (GameUI.GetInstance().IsOverAScroll())
        {
            return;
        }

        // Negated so scrolling up lowers currentZoom and zooms in.
        float deltaMagnitudeDiff = -Input.GetAxisRaw("Mouse ScrollWheel");

        // Shortcut input replaces wheel input when nonzero; ScrollDown is checked last, so it wins
        // if both keys are active.
        deltaMagnitudeDiff = (PcShortcuts.GetInstance().GetShortCutInput(PcShortcuts.Shortcuts.ScrollUp) != 0) ? PcShortcuts.GetInstance().GetShortCutInput(PcShortcuts.Shortcuts.ScrollUp) : deltaMagnitudeDiff;
        deltaMagnitudeDiff = (PcShortcuts.GetInstance().GetShortCutInput(PcShortcuts.Shortcuts.ScrollDown) != 0) ? PcShortcuts.GetInstance().GetShortCutInput(PcShortcuts.Shortcuts.ScrollDown) : deltaMagnitudeDiff;

        currentZoom += deltaMagnitudeDiff * editorZoomSpeed * smoot;

        if (currentZoom > 1)
        {
            currentZoom = 1;
        }

        if (currentZoom < 0)
        {
            currentZoom = 0;
        }

        float targetVal = minZoom + ((maxZoom - minZoom) * currentZoom);

        float zoomVelocity = 0;

        // Eases toward the target size using unscaled time, then snaps once it is within 0.05 so
        // the lerp does not creep forever.
        if (!ApproximateVal(cam.orthographicSize, targetVal, 0.05f))
        {
            Mathf.SmoothDamp(cam.orthographicSize, targetVal, ref zoomVelocity, controllerZoomLerp * Time.unscaledDeltaTime);
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, targetVal, controllerZoomLerp * Time.unscaledDeltaTime);
        }
        else
        {
            cam.orthographicSize = targetVal;
        }
    }

    //Controller Scroll Zoom and Button Zoom - works with triggers
    private void ControllerCameraZoom()
    {

        if(ControllerInput.GetInstance().leftTrigger != 0 || ControllerInput.GetInstance().rightTrigger != 0)
        {
            zoomInputCont = ControllerInput.GetInstance().leftTrigger / triggerFilter;
            zoomInputCont -= ControllerInput.GetInstance().rightTrigger / triggerFilter;

            currentZoom += zoomInputCont * editorZoomSpeed * smoot;
        }

        if (buildingPlacementUI != null)
        {
            // The Y button cycles fixed zoom levels, except while a placement is in progress or
            // Road is selected.
            if (ControllerInput.GetInstance().yButtonUpXB && buildingPlacementUI.mapChunkBuilding == null && buildingPlacementUI.ghostBuilding == null && buildingPlacementUI.toBuild != Building.Road)
            {
                // StepZoom replaces currentZoom outright, discarding any trigger change made in
                // the same frame.
                currentZoom = StepZoom();
            }
        }
        else
        {
            if (ControllerInput.GetInstance().yButtonUpXB)
            {
                currentZoom = StepZoom();
            }
        }

        if (currentZoom > 1)
        {
            currentZoom = 1;
        }

        if (currentZoom < 0)
        {
            currentZoom = 0;
        }

        var targetVal = minZoom + ((maxZoom - minZoom) * currentZoom);
        if (!ApproximateVal(cam.orthographicSize, targetVal, 0.05f))
        {
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, targetVal, controllerZoomLerp * Time.unscaledDeltaTime);
        }
        else
        {
            cam.orthographicSize = targetVal;
        }
    }

    //Original Editor Camera Tilt
    private void EditorCameraTilt()
    {
        // The touch check stops touch-emulated mouse input from tilting on touch devices.
        if (Input.GetMouseButton(1) && Input.touchCount == 0)
        {
            mRotY += Input.GetAxis("Mouse Y") * smoot * editorTiltSpeed * 100;
            mRotY = Mathf.Clamp(mRotY, -maxRot, -minRot);
            tilter.transform.localEulerAngles = new Vector3(-mRotY, 0, 0);
        }
    }

    //Controller Camera Tilt
    private void ControllerCameraTilt()
    {
        mRotY += ControllerInput.GetInstance().rightAnalogVertical * -1 * smoot * editorTiltSpeed * 100;

        mRotY = Mathf.Clamp(mRotY, -maxRot, -minRot);
        tilter.transform.localEulerAngles = new Vector3(-mRotY, 0, 0);
    }

    //Original Editor Camera Rotate
    private void EditorCameraRotate()
    {
        if (Input.GetMouseButton(1) && Input.touchCount == 0)
        {
            mRotX += Input.GetAxis("Mouse X");
            rotor.transform.Rotate(0, mRotX * smoot * editorRotSpeed * 100, 0);
            mRotX = 0;
        }
        if (rotor.transform.rotation.eulerAngles.y < minYRot)
        {
            rotor.transform.rotation = Quaternion.Euler(rotor.transform.rotation.eulerAngles.x, minYRot, rotor.transform.rotation.eulerAngles.z);
        }
        if (rotor.transform.rotation.eulerAngles.y > maxYRot)
        {
            rotor.transform.rotation = Quaternion.Euler(rotor.transform.rotation.eulerAngles.x, maxYRot, rotor.transform.rotation.eulerAngles.z);
        }

    }

    //Controller Camera Rotate
    private void ControllerCameraRotate()
    {
        mRotX += ControllerInput.GetInstance().rightAnalogHorizontal;
        rotor.transform.Rotate(0, mRotX * smoot * editorRotSpeed * 100, 0);
        mRotX = 0;

        if (rotor.transform.rotation.eulerAngles.y < minYRot)
        {
            rotor.transform.rotation = Quaternion.Euler(rotor.transform.rotation.eulerAngles.x, minYRot, rotor.transform.rotation.eulerAngles.z);
        }
        if (rotor.transform.rotation.eulerAngles.y > maxYRot)
        {
            rotor.transform.rotation = Quaternion.Euler(rotor.transform.rotation.eulerAngles.x, maxYRot, rotor.transform.rotation.eulerAngles.z);
        }
    }

    //Detect if is over a UI
    public bool IsPointerOverUIObject()
    {
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current) { position = new Vector2 (mousePosition.x, mousePosition.y) };

        List<RaycastResult> results = new List<RaycastResult>();

        EventSystem.current.RaycastAll(pointerEventData, results);

        for (int i = 0; i < results.Count; i++)
        {
            if (results[i].gameObject.layer == 14)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true if the root of any hit object has a BuildingInstance or AIAgent. The loop does
    /// not stop early and logs once per match.
    /// </summary>
    private bool IsAIOrBuilding(List<RaycastResult> results)
    {
        bool found = false;
        foreach (RaycastResult rs in results)
        {
            if (rs.gameObject.transform.root.GetComponent<BuildingInstance>() != null || rs.gameObject.transform.root.GetComponent<AIAgent>() != null)
            {
                Debug.Log("<color=red>AI or Building is true</color>");
                found = true;
            }
        }
        return found;
    }

    //Externals

    public void AnimateTo(float x, float z)
    {
        this.isAnimating = true;
        var cameraPos = new Vector3(x, this.transform.localPosition.y, z);
        transform.DOMove(cameraPos, 2, false)
                     .SetUpdate(true)
                     .OnComplete(()=>
                     {
                        this.isAnimating = false;
                     });
    }

    /// <summary>
    /// Tweens the orthographic size over 1 second. currentZoom is left unchanged, so once
    /// isAnimating clears, the zoom handlers ease the size back toward minZoom + (maxZoom -
    /// minZoom) * currentZoom.
    /// </summary>
    public void ZoomTo(float value)
    {
        this.isAnimating = true;
        cam.DOOrthoSize(value, 1).SetUpdate(true).OnComplete(() =>
        {
            this.isAnimating = false;
        });
    }

    /// <summary>
    /// Shakes the camera's own transform, not the rig, with DOTween's vibrato 10, randomness 90, no
    /// snapping and fade-out on.
    /// </summary>
    public void ScreenShake(float duration, float strength)
    {
        cam.transform.DOShakePosition(duration, strength, 10, 90, false, true);
    }

    /// <summary>
    /// These setters change the pan bounds used from the next clamp on; the Z pair writes minYpos
    /// and maxYpos because those fields clamp z.
    /// </summary>
    public void SetMinZ(float value)
    {
        this.minYpos = value;
    }

    public void SetMaxZ(float value)
    {
        this.maxYpos = value;
    }

    public void SetMinX(float value)
    {
        this.minXpos = value;
    }

    public void SetMaxX(float value)
    {
        this.maxXpos = value;
    }

    /// <summary>
    /// Strict comparison: a difference exactly equal to the interval counts as not close.
    /// </summary>
    private bool ApproximateVal(float a, float b, float interval)
    {
        return Mathf.Abs(a - b) < interval;
    }

    /// <summary>
    /// Advances the zoom level in a back-and-forth cycle and returns its normalized zoom. From the
    /// default ZoomIn level with zoomIn true, successive calls return 0.5, 1, 0.5, 0, 0.5, and so
    /// on.
    /// </summary>
    private float StepZoom()
    {
        float val = 0;

        if(zoomIn && currentZoomLevel == ZoomLevel.MidZoom)
        {
            currentZoomLevel = ZoomLevel.ZoomIn;
        }else if(currentZoomLevel == ZoomLevel.ZoomIn)
        {
            zoomIn = false;
            currentZoomLevel = ZoomLevel.MidZoom;
        } else if (zoomIn == false && currentZoomLevel == ZoomLevel.MidZoom)
        {
            currentZoomLevel = ZoomLevel.ZoomOut;
        } else if (currentZoomLevel == ZoomLevel.ZoomOut)
        {
            zoomIn = true;
            currentZoomLevel = ZoomLevel.MidZoom;
        }

        switch (currentZoomLevel)
        {
            case ZoomLevel.ZoomIn:
                val = 0f;
                break;

            case ZoomLevel.MidZoom:
                val = 0.5f;
                break;

            case ZoomLevel.ZoomOut:
                val = 1f;
                break;
        }

        return val;
    }

    /// <summary>
    /// The value goes through the CurrentSensitivity setter, so it must be normalized to 0..1, not
    /// a speed.
    /// </summary>
    public void OnSensitivityChange(float value)
    {
        CurrentSensitivity = value;
    }

    /// <summary>
    /// The three fixed zoom stops StepZoom cycles through; they map to currentZoom 0, 0.5 and 1.
    /// </summary>
    private enum ZoomLevel
    {
        ZoomIn,
        MidZoom,
        ZoomOut
    }
}
