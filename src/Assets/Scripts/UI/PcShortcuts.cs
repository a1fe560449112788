using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.UI;

public class PcShortcuts : MonoBehaviour
{
    public enum Shortcuts
    {
        OpenVillagers,
        OpenNotification,
        CancelBuilding,
        RotateClockwise,
        RotateAntiClockwise,
        ScrollUp,
        ScrollDown
    }

    static PcShortcuts mInstance;

    // one key per shortcut, in the order of Shortcuts
    public KeyCode[] keys =
    {
        KeyCode.V,
        KeyCode.N,
        KeyCode.Escape,
        KeyCode.E,
        KeyCode.Q,
        KeyCode.Z,
        KeyCode.X
    };
    // how far one frame of a zoom key scrolls, as the mouse wheel would (up zooms in)
    public float scrollStep = 0.1f;

    void Awake()
    {
        mInstance = this;
    }

    public static PcShortcuts GetInstance()
    {
        return mInstance;
    }

    public float GetShortCutInput(Shortcuts shortcut)
    {
        if (IsInputFieldSelected() || !Input.GetKey(keys[(int)shortcut]))
        {
            return 0;
        }

        switch (shortcut)
        {
            case Shortcuts.ScrollUp:
                return -scrollStep;
            case Shortcuts.ScrollDown:
                return scrollStep;
            default:
                return 1;
        }
    }

    public bool GetShortCutKeyDown(Shortcuts shortcut)
    {
        return !IsInputFieldSelected() && Input.GetKeyDown(keys[(int)shortcut]);
    }

    public bool GetShortCutKeyUP(Shortcuts shortcut)
    {
        return !IsInputFieldSelected() && Input.GetKeyUp(keys[(int)shortcut]);
    }

    // typing in a text field (the city's name) is not a shortcut
    public bool IsInputFieldSelected()
    {
        if (EventSystem.current == null || EventSystem.current.currentSelectedGameObject == null)
        {
            return false;
        }
        return EventSystem.current.currentSelectedGameObject.GetComponent<InputField>() != null;
    }

    // the game's menu or the game-over panel is open
    public bool IsPauseActive()
    {
        if (GameUI.GetInstance() != null && GameUI.GetInstance().gameOverPanel.activeSelf)
        {
            return true;
        }
        return MainBarUI.GetInstance() != null && MainBarUI.GetInstance().currentOption == MainBarOptions.Menu;
    }

    // a cutscene (Timeline) is playing
    public bool IsPlayingReplay()
    {
        PlayableDirector[] directors = FindObjectsOfType<PlayableDirector>();
        for (int i = 0; i < directors.Length; i++)
        {
            if (directors[i].state == PlayState.Playing)
            {
                return true;
            }
        }
        return false;
    }
}
