/*
 * Sets Time.timeScale from UI choices and toggles the time control when Space or the gamepad X
 * button is released.
 */
using UnityEngine;

public class TimeControlUI : MonoBehaviour
{
    public CustomToggle myUIToggle;
    [SerializeField]
    private float currentTimeScale;

    void Awake()
    {
        currentTimeScale = 1f;
    }

    void Update()
    {
        // The gamepad check comes first, so when it fires Space is not read that frame.
        if (DetectGamepad.GetInstance().GamepadEnabled() && ControllerInput.GetInstance().xButtonUpXB)
        {
            ToggleTime();
        }
        else if (Input.GetKeyUp(KeyCode.Space))
        {
            ToggleTime();
        }
    }

    public void ChangeTime(int speed)
    {
        currentTimeScale = speed;
        Time.timeScale = currentTimeScale;
    }

    public void PauseGame()
    {
        ChangeTime(0);
        myUIToggle.OnChangeSelection(0);
    }

    public void ToggleTime()
    {
        myUIToggle.ToggleSelect();
    }

}
