/*
 * Queues floating messages per target transform, and each Tick shows at most one message per
 * target. Initialize must run before any other call. FloatingText instances are reused: Show
 * receives this manager, and a finished text is hidden and handed back through RecycleFloatingText
 * for the next message.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloatingTextManager : MonoBehaviour
{
    public FloatingText ftPrefab;
    private List<FloatingText> recycledList;
    public Dictionary<Transform, List<FloatingMessageData>> messageQueue;
    public void Initialize() {
        recycledList = new List<FloatingText>();
        messageQueue = new Dictionary<Transform, List<FloatingMessageData>>();
    }

    public void ShowNewFloatingText(Sprite icon, string symbol, int quantity, Transform tArg) {
        // A zero quantity is dropped and never queued.
        if (quantity == 0) {
            return;
        }

        FloatingMessageData message = new FloatingMessageData();
        message.icon = icon;
        message.text = symbol + " " + quantity;

        if (messageQueue.ContainsKey(tArg)) {
            messageQueue[tArg].Add(message);
        } else {
            messageQueue.Add(tArg, new List<FloatingMessageData>());
            messageQueue[tArg].Add(message);
        }
        Debug.Log(tArg + " message queue has count " + messageQueue[tArg].Count);
    }

    void DisplayMessage(Transform tArg, FloatingMessageData data) {
        FloatingText ft;
        // Texts appear 1 unit above the target with a fixed rotation of (22, 45, 0) and scale
        // 0.02. Recycled instances get all three reset, so no earlier state carries over.
        Vector3 newPosition = new Vector3(tArg.position.x, tArg.position.y+ 1, tArg.position.z);
        float newScale = 0.02f;

        if (recycledList.Count > 0)
        {
            ft = recycledList[0];
            recycledList.RemoveAt(0);
            ft.transform.position = newPosition;
            ft.transform.rotation = Quaternion.Euler(22, 45, 0);
            ft.gameObject.SetActive(true);
        }
        else
        {
            ft = Instantiate(ftPrefab, newPosition, Quaternion.Euler(22,45,0));
        }
        ft.transform.localScale = new Vector3(newScale, newScale, newScale);
        ft.Show(data.text, data.icon,this);
    }

    public void RecycleFloatingText(FloatingText ft)
    {
        ft.gameObject.SetActive(false);
        recycledList.Add(ft);
    }

    public void Tick() {
        // Only the head of each list is shown and removed. Targets whose lists are empty stay in
        // the dictionary and are skipped.
        foreach (KeyValuePair <Transform,List<FloatingMessageData>> pair in messageQueue)
        {
            if (pair.Value.Count > 0) {
                DisplayMessage(pair.Key, pair.Value[0]);
                pair.Value.RemoveAt(0);
            }
        }
    }
}
