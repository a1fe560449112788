/*
 * Exposes a sound path string and an integer in the inspector.
 */
using UnityEngine;
using FMODUnity;

public class testSound : MonoBehaviour
{
    public string soundPath;

    public int value;

    void Start()
    {

    }

    void PlaySound()
    {
       
    }
}
