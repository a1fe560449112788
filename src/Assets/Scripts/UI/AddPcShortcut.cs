using System;
using UnityEngine;

// Added at run time to a button or a panel: calls the handler when the shortcut's key goes down while the object is active.
public class AddPcShortcut : MonoBehaviour
{
    PcShortcuts.Shortcuts shortcut;
    Action handler;

    public void AddShortcutData(PcShortcuts.Shortcuts shortcutArg, Action handlerArg)
    {
        shortcut = shortcutArg;
        handler = handlerArg;
    }

    void Update()
    {
        if (handler != null && PcShortcuts.GetInstance().GetShortCutKeyDown(shortcut))
        {
            handler();
        }
    }
}
