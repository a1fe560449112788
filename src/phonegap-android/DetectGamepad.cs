/*
 * Tracks two flags. A gamepad counts as connected when a coroutine polls Input.GetJoystickNames
 * once per second. It counts as enabled according to input seen each frame. Mouse movement or
 * arrow and WASD keys switch it off, and a controller button switches it on. Each switch goes
 * through ConnectGamePadUI or RemoveGamePadUI, which lock and hide or free the system cursor and
 * call GamepadEnabled, and that call fires the gamePadEnabled callback. The enabled choice is
 * stored in PlayerPrefs under "Gamepad". RespondToGamepad requires both flags.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;

public class DetectGamepad : MonoBehaviour
{
    [SerializeField]
    bool isGamepadConnected;
    [SerializeField]
    bool isGamepadEnabled;

    public Action<bool> gamePadEnabled;

    static DetectGamepad mInstace;
    Vector3 mousePos;

    void Awake()
    {
        mInstace = this;
        isGamepadEnabled = false;
        RemoveGamePadUI();
    }

    public static DetectGamepad GetInstance()
    {
        return mInstace;
    }
    public bool GamepadConnected()
    {
        return isGamepadConnected;
    }
    /// <summary>
    /// Every call also invokes the gamePadEnabled subscribers with the current state, so a plain
    /// query notifies them as well.
    /// </summary>
    public bool GamepadEnabled()
    {
        if (gamePadEnabled != null)
        {
            gamePadEnabled(isGamepadEnabled);
        }

        return isGamepadEnabled;
    }
    /// <summary>
    /// Returns true only when there is more than one name and none of them is empty; any empty
    /// entry returns false. A single gamepad gives false.
    /// </summary>
    public bool MoreThanOneGamePad()
    {
        string[] joystickNames = Input.GetJoystickNames();
        bool byTwo = false;
        if (joystickNames.Length > 1)
        {
            for (int i = 0; i < joystickNames.Length; i++)
            {
                if (string.IsNullOrEmpty(joystickNames[i]))
                {
                    return false;
                }
                byTwo = true;
            }
        }
        return byTwo;
    }
    public bool RespondToGamepad()
    {
        return (isGamepadConnected && isGamepadEnabled);
    }
    // Use this for initialization
    void Start() {
        StartCoroutine(detect());
    }

    // Update is called once per frame
    void Update() {
        // mousePos holds last frame's position, so any movement beyond 0.5, or a press of any
        // listed key, turns gamepad mode off.
        if (!Approximate.Approximately(mousePos, Input.mousePosition, 0.5f) ||
            Input.GetKeyDown(KeyCode.UpArrow) ||
            Input.GetKeyDown(KeyCode.DownArrow) ||
            Input.GetKeyDown(KeyCode.LeftArrow) ||
            Input.GetKeyDown(KeyCode.RightArrow)||
            Input.GetKeyDown(KeyCode.W)||
            Input.GetKeyDown(KeyCode.A)||
            Input.GetKeyDown(KeyCode.S)||
            Input.GetKeyDown(KeyCode.D))
        {
            isGamepadEnabled = false;
            RemoveGamePadUI();
        }
        if (Input.GetAxisRaw("Mouse X") > 0 || Input.GetAxisRaw("Mouse Y") > 0) {
            isGamepadEnabled = false;
            RemoveGamePadUI();
        }
        mousePos = Input.mousePosition;

        // This check runs after the mouse and key checks, so on a frame that has both kinds of
        // input the gamepad ends up enabled.
        if (ControllerInput.GetInstance().anycontrollerButtonPressed())
        {
            isGamepadEnabled = true;
            ConnectGamePadUI();
        }

        string[] joystickNames = Input.GetJoystickNames();
        if (joystickNames.Length > 0)
        {
            for (int i = 0; i < joystickNames.Length; i++)
            {
                if (!string.IsNullOrEmpty(joystickNames[i]))
                {
                    // firstDetect is never set back to true, so this forced enable happens once
                    // per component lifetime, on the first frame that sees a non-empty joystick
                    // name.
                    if (firstDetect == true)
                    {
                        isGamepadEnabled = true;
                        ConnectGamePadUI();
                        firstDetect = false;
                    }
                }
            }
        }
    }

    bool firstDetect = true;

    public void SetGamepadStatus(bool on)
    {
        isGamepadEnabled = on;
        if (on)
        {
            PlayerPrefs.SetInt("Gamepad", 1);
            ConnectGamePadUI();
        }
        else
        {
            PlayerPrefs.SetInt("Gamepad", 0);
            RemoveGamePadUI();
        }
    }

    void RemoveGamePadUI()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        GamepadEnabled();
    }

    void ConnectGamePadUI()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        GamepadEnabled();
    }

    /// <summary>
    /// The loop stops at the first non-empty name. On a change from disconnected, it restores the
    /// saved choice, or enables the gamepad and saves that choice if nothing is stored. A stored 0
    /// only clears the flag, so no callback fires there. An empty last entry with no non-empty name
    /// before it, or an empty array, marks the gamepad disconnected.
    /// </summary>
    IEnumerator detect()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            string[] joystickNames = Input.GetJoystickNames();
            if (joystickNames.Length > 0)
            {
                for (int i = 0; i < joystickNames.Length; i++)
                {
                    if (!string.IsNullOrEmpty(joystickNames[i]))
                    {
                        if (!isGamepadConnected)
                        {
                            Debug.Log("Controller " + i + " is connected using: " + joystickNames[i]);

                            isGamepadConnected = true;

                            if (PlayerPrefs.HasKey("Gamepad") == true)
                            {
                                if (PlayerPrefs.GetInt("Gamepad") == 1)
                                {
                                    isGamepadEnabled = true;
                                    ConnectGamePadUI();
                                }
                                else
                                {
                                    isGamepadEnabled = false;
                                }
                            }
                            else
                            {
                                SetGamepadStatus(true);
                            }
                        }
                        break;
                    }
                    else
                    {
                        if (isGamepadConnected && i == joystickNames.Length - 1)
                        {
                            RemoveGamePadUI();
                            isGamepadConnected = false;
                            Debug.Log("Controller: " + i + " is disconnected.");
                        }
                    }
                }
            }
            else if (isGamepadConnected)
            {
                RemoveGamePadUI();
                isGamepadConnected = false;
                Debug.Log("Controller is disconnected.");
            }
        }
    }

}
