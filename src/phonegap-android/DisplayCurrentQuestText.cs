/*
 * Writes the given quest string into a UI Text, replacing its previous contents.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DisplayCurrentQuestText : MonoBehaviour
{
    public Text questDisplay;

    public void ShowCurrentQuest(string str)
    {
        questDisplay.text = str;
    }
}
