/*
 * Shows an icon and text that fade out while rising one world unit over three seconds, then hands
 * the object back to its manager for reuse.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FloatingText : MonoBehaviour
{
    public Text txt;
    public Image img;
    public CanvasGroup canvasGroup;

    public void Show(string value, Sprite icon, FloatingTextManager manager) {
        img.sprite = icon;
        txt.text = value;
        // Restores full opacity in case this instance was faded by an earlier Show.
        txt.color = new Color(1, 1, 1, 1);
        canvasGroup.alpha = 1;
        canvasGroup.DOFade(0, 3).SetEase(Ease.OutSine);

        this.transform.DOMoveY(this.transform.position.y + 1, 3).
            OnComplete(()=> { manager.RecycleFloatingText(this); });
    }
}
