/*
 * Polls gamepad axes and buttons once per frame through Unity's Input manager and stores them in
 * public fields that other scripts read through the static instance. Axis and button names refer
 * to entries in the project's input settings. The Up and Down flags are true only for the single
 * frame in which a button is released or pressed, so readers must check them in that same frame. A
 * delegate reports whether this frame had gamepad activity, which lets callers choose between
 * gamepad and mouse control.
 */
using UnityEngine;

public class ControllerInput : MonoBehaviour {

    private static ControllerInput mInstance;

    public float leftAnalogHorizontal;
    public float leftAnalogVertical;

    [Space(5)]
    public float rightAnalogHorizontal;
    public float rightAnalogVertical;

    [Space(5)]
    public float leftTrigger;
    public float rightTrigger;

    [Space(5)]
    public bool leftBumperButton;
    public bool rightBumperButton;

    [Space(5)]
    public bool leftBumperUp;
    public bool rightBumperUp;

    [Space(5)]
    public bool xButtonUpXB;
    public bool yButtonUpXB;
    public bool aButtonUpXB;
    public bool bButtonUpXB;

    [Space(5)]
    public bool xButtonDownXB;
    public bool yButtonDownXB;
    public bool aButtonDownXB;
    public bool bButtonDownXB;

    [Space(5)]
    public float dPadHorizontal;
    public float dPadVertical;

    [Space(5)]    
    public bool startButtonUp;
    [Space(5)]
    public bool leftStickClickUp;
    public bool rightStickClickUp;
    [Space(5)]
    public bool tvOSMenuButtonUp;
    public bool backButtonUp;

    [Space(5)]
    [SerializeField]
    private float dPadHorizontalMac;
    [SerializeField]
    private float dpadVerticalMac;

    /// <summary>
    /// Set in Start to the Windows check. Callers invoke the delegate rather than the method, so a
    /// different check can be assigned.
    /// </summary>
    public System.Func<bool> anycontrollerButtonPressed;

    // Use this for initialization
    void Start () {
        // The instance is assigned in Start rather than Awake, so GetInstance returns null to any
        // script that calls it earlier, for example from its own Awake.
        mInstance = this;
        anycontrollerButtonPressed = AnyControllerButtonHasBeenPressedWindows;
    }


    public static ControllerInput GetInstance() {
        return mInstance;
    }

	// Update is called once per frame
	void Update () {

        // The left stick uses GetAxis, which applies the input manager's smoothing. The other axes
        // use GetAxisRaw and read unfiltered values.
        leftAnalogHorizontal = Input.GetAxis("Horizontal Controller");
        leftAnalogVertical = Input.GetAxis("Vertical Controller");        
        rightAnalogHorizontal = Input.GetAxisRaw("RightStick Horizontal PC");
        rightAnalogVertical = Input.GetAxisRaw("RightStick Vertical PC");
        leftTrigger = Input.GetAxisRaw("Left Trigger PC");
        rightTrigger = Input.GetAxisRaw("Right Trigger PC");


        leftBumperButton = Input.GetButton("Left Bumper PC");
        rightBumperButton = Input.GetButton("Right Bumper PC");
        leftBumperUp = Input.GetButtonUp("Left Bumper PC");
        rightBumperUp = Input.GetButtonUp("Right Bumper PC");
        
        // D-pad values are raw axis values rather than button events, so a held direction reads as
        // nonzero on every frame.
        dPadHorizontal = Input.GetAxisRaw("DPad Horizontal PC");
        dPadVertical = Input.GetAxisRaw("DPad Vertical PC");    

        xButtonUpXB = Input.GetButtonUp("XbuttonPC");
        yButtonUpXB = Input.GetButtonUp("YbuttonPC");
        aButtonUpXB = Input.GetButtonUp("AbuttonPC");
        bButtonUpXB = Input.GetButtonUp("BbuttonPC");

        xButtonDownXB = Input.GetButtonDown("XbuttonPC");
        yButtonDownXB = Input.GetButtonDown("YbuttonPC");
        aButtonDownXB = Input.GetButtonDown("AbuttonPC");
        bButtonDownXB = Input.GetButtonDown("BbuttonPC");

        backButtonUp = Input.GetButtonUp("backButtonPC");
        
        startButtonUp = Input.GetButtonUp("startButtonPC");
        leftStickClickUp = Input.GetButtonUp("LeftStickClickPC");
        rightStickClickUp = Input.GetButtonUp("RightStickClickPC");

        backButtonUp = Input.GetButtonUp("backButtonPC");

    }

    // THIS MAKES THE GAME CHOOSE BETWEEN GAMEPAD OR MOUSE, 
    //EITHER CONTROLS THE CURSOR OR THE MOUSE
    private bool AnyControllerButtonHasBeenPressedWindows() {
        // Returns true at the first sign of input: a nonzero right stick or trigger, a held
        // bumper, or a released bumper, X or back button. The A, B and Y buttons and the d-pad are
        // not counted.
        if(rightAnalogHorizontal != 0) {
            return true;
        }
        if(rightAnalogVertical != 0) {
            return true;
        }
        if(leftTrigger != 0) {
            return true;
        }
        if(rightTrigger != 0) {
            return true;
        }
        if(leftBumperButton != false) {
            return true;
        }
        if(rightBumperButton != false) {
            return true;
        }

        if(leftBumperUp != false) {
            return true;
        }
        if(rightBumperUp != false) {
            return true;
        }

        if(xButtonUpXB != false) {
            return true;
        }
        if(backButtonUp != false) {
            return true;
        }

        //MOUSE CHECKS ALSO IF CONTROLLER IS TRYING TO MOVE PLEAYER
        if(Input.GetAxisRaw("Horizontal Controller") !=0 || Input.GetAxisRaw("Vertical Controller") != 0) {
            // Left-stick movement counts only while the mouse is still. If both move in the same
            // frame, the mouse wins: a stick at 0.5 with Mouse X at 0.1 falls through and returns
            // false.
            if(Input.GetAxisRaw("Mouse X") == 0 && Input.GetAxisRaw("Mouse Y") == 0) {
                return true;
            }
        }

        return false;
    }




}
