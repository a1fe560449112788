/*
 * Writes a fixed console log line each time Clicked is called.
 */
using UnityEngine;

public class ItsClicked : MonoBehaviour {

    public void Clicked()
    {
        Debug.Log("Clicked");
    }
}
