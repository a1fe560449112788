using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Timeline;
using UnityEngine.UI;

// Builds a scene's objects in code, as the scene files of the editor would hold them: art is left blank.
public static class SceneBuilder
{
    /// <summary>
    /// The holder is made on first use. If its scene is unloaded, Unity's null check becomes true
    /// and a new holder is made.
    /// </summary>
    static Transform prefabs;

    // Prefabs live under an inactive holder, so that they do not run; their copies do.
    public static GameObject Prefab(string name)
    {
        if (prefabs == null)
        {
            prefabs = new GameObject("Prefabs").transform;
            prefabs.gameObject.SetActive(false);
        }
        return Node(name, prefabs);
    }

    public static GameObject Node(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        // worldPositionStays is false, so the new node keeps zeroed local values under its parent.
        go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject Panel(string name, Transform parent, bool active)
    {
        GameObject go = Node(name, parent);
        // Adding a RectTransform replaces the plain Transform, as UI objects need.
        go.AddComponent<RectTransform>();
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    public static Text Label(string name, Transform parent)
    {
        GameObject go = Node(name, parent);
        go.AddComponent<RectTransform>();
        return go.AddComponent<Text>();
    }

    public static Button Button(string name, Transform parent, UnityAction onClick)
    {
        GameObject go = Node(name, parent);
        go.AddComponent<RectTransform>();
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        // A null action gives a button with no listener.
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    public static Canvas Canvas(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        return go.AddComponent<Canvas>();
    }

    // A timeline asset of a fixed length, for a director to play.
    public static TimelineAsset Timeline(double length)
    {
        TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        // With a fixed length the timeline lasts this long even with no tracks. Otherwise an empty
        // timeline would stop at once.
        timeline.durationMode = TimelineAsset.DurationMode.FixedLength;
        timeline.fixedDuration = length;
        return timeline;
    }

    // Sets a field the editor serializes, private ones included.
    public static void Wire(object target, string field, object value)
    {
        // GetField returns null for a wrong name, and SetValue then throws. Private fields
        // declared in a base class are not found.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
