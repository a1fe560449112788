/*
 * Drives a gamepad-controlled cursor over the UI. Each frame it raycasts the UI at this object's
 * position looking for a Button, and calls SlowTheCursor while over one and SpeedTheCursor
 * otherwise. When A is released over a button, it invokes that button's onClick. DetectGamepad
 * switches it on and off through the gamePadEnabled event, and while it is off the component only
 * clears isPointerOverUIObject. A short delay on leaving a button keeps brief gaps between UI
 * elements from flipping the cursor speed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.EventSystems.Extensions;
using UnityEngine.UI;


// used to check if the mouse hovers over a button.
// if the cursor is hovered over button then its slowed down
public class CursorHoverAction : MonoBehaviour {
    /// <summary>
    /// Countdown in unscaled seconds before the hover state is dropped after the cursor leaves a
    /// button. It is reset to initTime.
    /// </summary>
    public float timer = 0.4f;
    public float initTime = 0.2f;
    /// <summary>
    /// Seconds the cursor must stay on one button before isPointerOverSameUI turns true.
    /// </summary>
    public float initSameButtonPingTime = 5;
    [SerializeField]
    private CursorMovement analogCursor;
    [SerializeField]
    private GameObject buttonHoveredOver;
    [SerializeField]
    private GameObject lastButtonHovered;
    private static CursorHoverAction mInstance;

    public bool isPointerOverUIObject;
    public bool isPointerOverSameUI;
    public float sameButtonPing;
    public bool cursorAtNonHoverPoint;
    public float nonHoverPointX;
    public float currentHoverPointForTest;

    [SerializeField]
    private AimerInputModule aimerInputModule;
    [SerializeField]
    float clickableRadius = 2;
    
    private bool isEnabled;

    /// <summary>
    /// Subscribes here and unsubscribes in OnDisable so the handler is never left attached.
    /// DetectGamepad's instance must already be set when this component is enabled.
    /// </summary>
    private void OnEnable() {
        DetectGamepad.GetInstance().gamePadEnabled += EnableDisableCursor;
    }

    private void OnDisable() {
        DetectGamepad.GetInstance().gamePadEnabled -= EnableDisableCursor;
    }

    // Use this for initialization
    void Start() {
        // Screen.width is an int, so this is integer division. For example, a width of 1920 gives
        // 1920 - 640 = 1280, and x below that sets cursorAtNonHoverPoint.
        nonHoverPointX = Screen.width - (Screen.width / 3);
        timer = initTime;
        sameButtonPing = initSameButtonPingTime;
        mInstance = this;
    }

    public static CursorHoverAction GetInstance() {
        return mInstance;
    }

    private void EnableDisableCursor(bool state) {
        isEnabled = state;
    }


    // Update is called once per frame
    void Update() {
        if (isEnabled == false) {
            isPointerOverUIObject = false;
            return;
        }
        currentHoverPointForTest = transform.position.x;
        if (transform.position.x < nonHoverPointX) {
            cursorAtNonHoverPoint = true;
        }
        else {
            cursorAtNonHoverPoint = false;
        }

        bool isPointerOverThisUI = IsPointerOverUIObject();
        isPointerOverSameUI = IsPointerOverSameUIObject(buttonHoveredOver);

        // Entering a button sets the flag at once, but leaving it is delayed. With initTime 0.2
        // the flag stays true until the timer drops below zero, and the next frame clears it and
        // rearms the timer. During that delay buttonHoveredOver still holds the last button, so
        // releasing A still clicks it.
        if (isPointerOverThisUI == false) {
            if (timer < 0) {
                timer = initTime;
                isPointerOverUIObject = isPointerOverThisUI;
            }
            else {
                timer -= Time.unscaledDeltaTime;

            }
        }
        else {
            isPointerOverUIObject = isPointerOverThisUI;
        }

        if (isPointerOverUIObject) {
            analogCursor.SlowTheCursor();
        }
        else {
            // Clearing both references here restarts the same-button dwell tracking the next time
            // a button is reached.
            buttonHoveredOver = null;
            lastButtonHovered = null;
            analogCursor.SpeedTheCursor();
        }


        // Clicks by calling onClick directly rather than through the event system, and uses the
        // release frame of A so that one press fires only once.
        if (ControllerInput.GetInstance().aButtonUpXB && buttonHoveredOver != null) {
            analogCursor.ClickEffect();
            if (buttonHoveredOver.GetComponent<Button>() != null) {
                buttonHoveredOver.GetComponent<Button>().onClick.Invoke();
            }

        }


    }

    public void OnClick() {

    }

    /// <summary>
    /// Builds pointer data at this transform's position, treated as screen coordinates, and
    /// raycasts every UI raycaster. It takes the first hit that has a Button and stores it in
    /// buttonHoveredOver. When nothing matches, the previous value is left unchanged.
    /// EventSystem.current must exist.
    /// </summary>
    private bool IsPointerOverUIObject() {
        PointerEventData eventDataCurrentPosition = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(transform.position.x, transform.position.y);

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        if (results.Count < 1)
            return false;

        foreach (RaycastResult res in results) {
            if (res.gameObject.GetComponent<Button>() != null) {
                buttonHoveredOver = res.gameObject;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Measures how long the cursor dwells on one button. The first frame over a button only
    /// records it. While the same button stays hovered, sameButtonPing counts down, and once it is
    /// below zero the method returns true. Moving to a different button resets the countdown.
    /// Update calls it after IsPointerOverUIObject, so buttonHoveredOver is already current for
    /// this frame.
    /// </summary>
    private bool IsPointerOverSameUIObject(GameObject hoveredOver) {
        bool result = false;
        if (hoveredOver != null) {
            if (lastButtonHovered != null && lastButtonHovered == buttonHoveredOver) {
                lastButtonHovered = hoveredOver;
                if (sameButtonPing < 0) {
                    result = true;
                }
                else {
                    sameButtonPing -= Time.unscaledDeltaTime;
                }
            }
            else if (lastButtonHovered != null && lastButtonHovered != buttonHoveredOver) {
                sameButtonPing = initSameButtonPingTime;
                lastButtonHovered = hoveredOver;
            }
            else if (lastButtonHovered == null) {
                lastButtonHovered = hoveredOver;
            }
        }
        return result;
    }

    private bool CursorIsCloseToTheButtonJustClicked() {
        bool closeTo = false;
        if (Vector2.Distance(lastButtonHovered.transform.position, transform.position) < clickableRadius) {
            closeTo = true;
        }

        return closeTo;
    }


  

}
