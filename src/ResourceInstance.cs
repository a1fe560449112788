/*
 * Shows the first n objects and hides the rest: with five objects, Show(3) activates 0–2 and hides
 * 3–4, and larger counts show all.
 */
using UnityEngine;

public class ResourceInstance : MonoBehaviour
{
    public Resource myType;

    public GameObject[] objects;

    public void Show(int number)
    {
        if (number > objects.Length)
            number = objects.Length;

        for (int i = 0; i < number; ++i)
            objects[i].SetActive(true);
        for (int i = number; i < objects.Length; ++i)
            objects[i].SetActive(false);
    }
}
