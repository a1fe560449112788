/*
 * Speech bubble kept at near-zero scale when idle. Show fills the text and portrait and pops the
 * bubble open after a random 0–3 s delay. If the agent is visible at that point, it shrinks again
 * after 6 s. A click shrinks it at once and makes the tile selector ignore that frame's input.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour
{
    public Text msgText;
    public Text speakerText;
    public AgentProfilePicture portrait;

    private float expandedSize = 0.85f;

    public void Init()
    {
        transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

        // After Init the expanded scale is 0.75, replacing the 0.85 field default.
        expandedSize = 0.75f;
    }


    public void Show(string msg, string speaker, AIAgent agent)
    {
        // Cancels a pending auto-hide from an earlier message so it cannot close this one early.
        StopAllCoroutines();
        msgText.text = msg;
        speakerText.text = speaker;
        portrait.GeneratePortrait(agent);

        float randomTime = UnityEngine.Random.Range(0f, 3f);
        transform.DOScale(expandedSize, 0.3f).SetDelay(randomTime).SetUpdate(true).OnComplete(() =>
        {
            if (agent.GetIsVisible())
            {
                StartCoroutine(hideMessage());
            }
        });
    }

    private IEnumerator hideMessage()
    {
        yield return new WaitForSeconds(6f);

        Hide();
    }

    public void Hide()
    {
        transform.DOScale(0.001f, 0.3f).SetUpdate(true);
    }

    public void OnClick()
    {
        SelectTile.GetInstance().IngoreInputThisFrame();

        StopAllCoroutines();
        Hide();
    }

}
