/*
 * Moves an on-screen cursor from the left analog stick each frame. Update runs in a fixed order:
 * it shows or hides the cursor images, advances the acceleration, eases a slowed cursor back to
 * full speed, reads the stick, and then moves. Two speeds are in play. cursorSpeed sets the size
 * of each frame's offset, and SlowTheCursor, SpeedTheCursor and the speedItBack easing change it.
 * mainSpeed sets how quickly the cursor closes on that offset, and it grows while the stick is
 * held. Sensitivity is loaded from PlayerPrefs in Start and can be changed later through
 * OnSensitivityChange.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CursorMovement : MonoBehaviour {

    [Range(0f, 1f)] public float currentSensitivity;

    [Header("Serialized for Test")]
    [SerializeField] private float horizontalAxis;

    [SerializeField] private float verticalAxis;

    [SerializeField] private float horizontalFactorPos;
    [SerializeField] private float verticalFactorPos;
    [SerializeField] private bool accelerate;
    [SerializeField] private float accelerateTime;

    float directionX;
    float directionY;

    [SerializeField] float cursorSpeed;
    [SerializeField] float mainSpeed;
   
    [Header("Images")]
    [SerializeField] Image[] cursorImage;

    [SerializeField] Image pulse;
    [SerializeField] Transform border;

    [Header("Variables that depends input")]
    [Space(5)]
    [SerializeField] float cursorSpeedAtSlow;
    [SerializeField] float cursorSpeedAtFast;
    [SerializeField] float cursorCapFactor;

    bool vertical;
    bool horizontal;

    Vector3 lastGrossPosition;
    private bool stoppedCursor;
    [SerializeField] float accelerationFactor;
    Vector2 grossPosition;

    [SerializeField] float accMin;
    [SerializeField] float accMax;

    public static GameObject CursorObject;
    [SerializeField] bool speedItBack;

    void Awake() {
    }

    void Start() {
        cursorSpeed = cursorSpeedAtFast;
        mainSpeed = accMin;

        CursorObject = this.gameObject;
        pulse.DOFade(1f, 0.1f);
        pulse.transform.DOScale(0.1f, 0.1f);

        // Uses the stored sensitivity if one exists, otherwise the default; MoveCursor divides by
        // that same default, so the default sensitivity gives a factor of exactly 1.
        if (PlayerPrefs.HasKey(Settings.gamepadSensitivity))
            currentSensitivity = PlayerPrefs.GetFloat(Settings.gamepadSensitivity);
        else
            currentSensitivity = Settings.defaultGamepadSensitivity;
    }


    void Update() {

        // The images are enabled only on frames where ControllerInput reports a controller button
        // pressed.
        EnableDisableCursor(ControllerInput.GetInstance().anycontrollerButtonPressed());
        if (accelerate) {
            // Lerp clamps accelerateTime to 0..1, so mainSpeed climbs from accMin to accMax over
            // accelerationFactor seconds and then holds. For example, with accelerationFactor 2,
            // one second of held stick gives t = 0.5, halfway between the two.
            mainSpeed = Mathf.Lerp(accMin, accMax, accelerateTime);
            accelerateTime += Time.unscaledDeltaTime / accelerationFactor;
        }
        else {
            accelerateTime = 0;
        }

        if (speedItBack) {
            // Each frame closes a fraction unscaledDeltaTime/8 of the remaining gap. Once
            // Approximate.Approximately reports the speed within 10 of full speed, or once it
            // overshoots, the speed snaps to cursorSpeedAtFast and the easing stops.
            cursorSpeed = Mathf.Lerp(cursorSpeed, cursorSpeedAtFast, Time.unscaledDeltaTime / 8);
            if (Approximate.Approximately(cursorSpeed, cursorSpeedAtFast, 10)) {
                cursorSpeed = cursorSpeedAtFast;
                speedItBack = false;
            }

            if(cursorSpeed > cursorSpeedAtFast) {
                cursorSpeed = cursorSpeedAtFast;
                speedItBack = false;
            }
        }
        
        LeftAnalogInputData();

        MoveCursor();
    }

    void LeftAnalogInputData() {
        // A non-zero axis copies the stick value and a zero axis clears it. When both axes are
        // zero, mainSpeed drops back to accMin, so the next push starts slow again.
        if (ControllerInput.GetInstance().leftAnalogHorizontal != 0) {
            horizontal = true;
            horizontalAxis = ControllerInput.GetInstance().leftAnalogHorizontal;
        }

        if (ControllerInput.GetInstance().leftAnalogVertical != 0) {
            vertical = true;
            verticalAxis = ControllerInput.GetInstance().leftAnalogVertical;
        }

        if (ControllerInput.GetInstance().leftAnalogHorizontal == 0) {
            horizontalAxis = 0;
            horizontal = false;
        }

        if (ControllerInput.GetInstance().leftAnalogVertical == 0) {
            verticalAxis = 0;
            vertical = false;
        }

        if (!(ControllerInput.GetInstance().leftAnalogHorizontal == 0) ||
            !(ControllerInput.GetInstance().leftAnalogVertical == 0))
        {
            accelerate = true;
        }
        else if(ControllerInput.GetInstance().leftAnalogHorizontal == 0 &&
                ControllerInput.GetInstance().leftAnalogVertical == 0){
            accelerate = false;
            mainSpeed = accMin;
        }
    }

    void MoveCursor() {

       //We cap the Cursor's Movement towards the screen limit on the x axis
        if (transform.position.x > Screen.width - cursorCapFactor) {
            if (horizontalAxis > 0)
                return;
        }else if (transform.position.x < 0 + cursorCapFactor)
            if (horizontalAxis < 0)
                return;


        //We cap the Cursor's Movement towards the screen limit on the y axis
        if (transform.position.y > Screen.height - cursorCapFactor) {
            if (verticalAxis > 0)
                return;
        }else if (transform.position.y < 0 + cursorCapFactor)
            if (verticalAxis < 0)
            return;

        // grossPosition is zeroed at the end of every call, so it only ever holds this frame's
        // offset. For example, an axis of 0.5 with cursorSpeed 20 gives an offset of 10.
        grossPosition = new Vector2(grossPosition.x + horizontalAxis * cursorSpeed,
            grossPosition.y + verticalAxis * cursorSpeed);


        Vector3 targetPosition = new Vector3(transform.localPosition.x + grossPosition.x,
            transform.localPosition.y + grossPosition.y, 0);

        // The cursor moves toward the target by t = mainSpeed * dt * sensitivity / default. For
        // example, mainSpeed 5 and dt 0.02 at default sensitivity give t = 0.1, so the cursor
        // moves 1 of the 10 units. Lerp clamps t at 1.
        transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition,
            mainSpeed * Time.unscaledDeltaTime * currentSensitivity / Settings.defaultGamepadSensitivity);

        lastGrossPosition = transform.localPosition;
        grossPosition = Vector3.zero;
    }

    void EnableDisableCursor(bool state) {
        for (int i = 0; i < cursorImage.Length; i++) {
            cursorImage[i].enabled = state;
        }
    }

    /// <summary>
    /// Does nothing while the pointer stays over the same UI. Speed is only lowered when no easing
    /// is already running, so repeated calls do not restart the slow phase; Update then eases the
    /// speed back.
    /// </summary>
    public void SlowTheCursor() {
        if (CursorHoverAction.GetInstance().isPointerOverSameUI) {
            return;
        }
        border.DOScale(.7f, .1f);
        if (!speedItBack) {
            cursorSpeed = cursorSpeedAtSlow;
            speedItBack = true;
        }
    }

    /// <summary>
    /// Restores full speed at once and cancels any easing still in progress.
    /// </summary>
    public void SpeedTheCursor() {
        border.DOScale(1f, .1f);
        cursorSpeed = cursorSpeedAtFast;
        speedItBack = false;
    }


    /// <summary>
    /// SetUpdate(true) runs these tweens on unscaled time, so the pulse still plays while timeScale
    /// is 0. When it completes, the pulse returns to the opaque, 0.1-scale state set in Start.
    /// </summary>
    public void ClickEffect() {
        pulse.DOFade(0, 0.2f).SetUpdate(true);
        pulse.transform.DOScale(2, 0.2f).SetUpdate(true).OnComplete(()=> {
            pulse.DOFade(1, 0.01f).SetUpdate(true);
            pulse.transform.DOScale(0.1f, 0.01f).SetUpdate(true);
        });
    }

    public void OnSensitivityChange(float value) {
        currentSensitivity = value;
    }
}
