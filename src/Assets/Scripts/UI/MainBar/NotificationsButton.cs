/*
 * Shows a message with the speaker's portrait; clicking it asks the game controller to interact
 * with that speaker.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationsButton : MonoBehaviour
{
    AIAgent myAgent;
    [SerializeField] Text message;
    [SerializeField] AgentProfilePicture profilePicture;


    public void Set(string msg, AIAgent speaker)
    {
        myAgent = speaker;
        message.text = msg;
        profilePicture.GeneratePortrait(speaker);
    }

    public void OnClick()
    {
        GameController.GetInstance().InteractWith(myAgent);        
    }
}
