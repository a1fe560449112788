/*
 * Each time the object is enabled, an optional backdrop image fades in and the canvas group fades
 * in while rising 100 units, accepting input only after the fade; independent-update tweens ignore
 * Time.timeScale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AnimateCanvasGroupOnEnable : MonoBehaviour
{
    public CanvasGroup canvas;
    public Image image;

    Tweener moveTween;

    private void OnEnable()
    {
        if (image != null)
        {
            image.color = new Color32(0, 0, 0, 0);
            image.DOFade(0.7f, 0.5f).SetEase(Ease.InQuint).SetUpdate(true);
        }

        canvas.interactable = false;
        canvas.alpha = 0;

        canvas.DOFade(1f, 0.3f).SetDelay(0.2f).SetEase(Ease.InQuint).SetUpdate(true).OnComplete(()=>canvas.interactable = true);

        if (moveTween != null)
        {
            // Completing the old slide restores the resting position before originalY is read.
            moveTween.Kill(true);
        }

        var originalY = canvas.transform.position.y;
        canvas.transform.position = new Vector3(canvas.transform.position.x, canvas.transform.position.y - 100f, canvas.transform.position.z);

        moveTween = canvas.transform.DOMoveY(originalY, 0.3f).SetDelay(0.2f).SetEase(Ease.InQuint).SetUpdate(true);
    }
}
