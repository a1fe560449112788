/*
 * Shows a selectable world-space marker for one AIAgent: a loot icon with a fill ring, or a talk,
 * level-up, level or crippled indicator, or nothing. Every Show method sets isShowingIndicator and
 * HidePin clears it. ToggleSelection reads that flag with isSelected to decide the pin's size and
 * whether the frame or the dot fades in. All tweens use SetUpdate(true), so they run even when
 * Time.timeScale is zero. Init must run first because it captures the child scales used while
 * selected.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class LootPin : MonoBehaviour
{
    /// <summary>
    /// Scale forced every frame onto the icon, ring and indicators while unselected, and onto
    /// indicators always.
    /// </summary>
    float originialScale = 0.8f;

    AIAgent agent;

    public Image ring;
    public Image lootIcon;

    public GameObject levelObj;
    public GameObject levelUpObj;
    public GameObject talkObj;
    public GameObject crippledObj;

    public Image frame;
    public Image dot;

    /// <summary>
    /// Prefab scales of the loot icon and ring, captured in Init and restored while selected.
    /// </summary>
    Vector3 ringScale;
    Vector3 lootScale;
    bool isSelected = false;
    /// <summary>
    /// True while a Show method has put content on the pin; only HidePin resets it.
    /// </summary>
    bool isShowingIndicator = false;

    public void Init(AIAgent agentArg) {

        ringScale = ring.transform.localScale;
        lootScale = lootIcon.transform.localScale;

        isSelected = false;
        isShowingIndicator = false; 

        agent = agentArg;

        // isSelected is already false here, so HidePin takes its unselected branch and shrinks the
        // pin.
        HidePin();

        // Dot and frame fade to almost transparent, and the 0.01-second scale tween hides the pin
        // nearly at once.
        dot.DOFade(0.01f, 0.3f).SetUpdate(true);
        frame.DOFade(0.01f, 0.3f).SetUpdate(true);
        transform.DOScale(0.001f, 0.01f).SetUpdate(true);
    }

    public void ShowCrippled(bool value) {
        isShowingIndicator = true;
        if (levelUpObj != null) levelUpObj.SetActive(false);
        if (talkObj != null) talkObj.SetActive(false);
        // Unlike the other Show methods, crippledObj follows the argument. ShowCrippled(false)
        // still opens the pin and sets isShowingIndicator, with every child hidden.
        if (crippledObj != null) crippledObj.SetActive(value);
        if (levelObj != null) levelObj.SetActive(false);
        if (lootIcon != null) lootIcon.gameObject.SetActive(false);
        if (ring != null) ring.gameObject.SetActive(false);
        ring.fillAmount = 1;
        transform.DOScale(30, 0.3f).SetUpdate(true);

    }
    public void ShowTalk() {
        isShowingIndicator = true;
        if (levelUpObj != null) levelUpObj.SetActive(false);
        if (talkObj != null) talkObj.SetActive(true);
        if (crippledObj != null) crippledObj.SetActive(false);
        if (levelObj != null) levelObj.SetActive(false);
        if (lootIcon != null) lootIcon.gameObject.SetActive(false);
        if (ring != null) ring.gameObject.SetActive(false);
        ring.fillAmount = 1;
        transform.DOScale(30, 0.3f).SetUpdate(true);

    }
    public void ShowLevelUp() {
        isShowingIndicator = true;
        if (levelUpObj != null) levelUpObj.SetActive(true);
        if (talkObj != null) talkObj.SetActive(false);
        if (crippledObj != null) crippledObj.SetActive(false);
        if (levelObj != null) levelObj.SetActive(false);
        if (lootIcon != null) lootIcon.gameObject.SetActive(false);
        if (ring != null) ring.gameObject.SetActive(false);
        ring.fillAmount = 1;
        transform.DOScale(30, 0.3f).SetUpdate(true);

    }
    /// <summary>
    /// Leaves ring.fillAmount unchanged, unlike the other Show methods.
    /// </summary>
    public void ShowSpecialIndicator() {
        isShowingIndicator = true;
        if (levelUpObj != null) levelUpObj.SetActive(false);
        if (talkObj != null) talkObj.SetActive(false);
        if (crippledObj != null) crippledObj.SetActive(false);
        if (levelObj != null) levelObj.SetActive(true);
        if (lootIcon != null) lootIcon.gameObject.SetActive(false);
        if (ring != null) ring.gameObject.SetActive(false);
        transform.DOScale(30, 0.3f).SetUpdate(true); 
    }
    /// <summary>
    /// percent is not read here. The ring starts at fill 1 and UpdatePin changes it later.
    /// </summary>
    public void ShowLoot(float percent, Resource type) {
        isShowingIndicator = true;
        if (levelUpObj != null) levelUpObj.SetActive(false);
        if (talkObj != null) talkObj.SetActive(false);
        if (crippledObj != null) crippledObj.SetActive(false);
        if (levelObj != null) levelObj.SetActive(false);
        Sprite sprite = GameController.GetInstance().resourceData.GetResourceImage(type);

        lootIcon.gameObject.SetActive(true);
        ring.gameObject.SetActive(true);
        lootIcon.sprite = sprite;
        // The same resource sprite is set on both the icon and the ring.
        ring.sprite = sprite;
        ring.fillAmount = 1;

        transform.DOScale(30, 0.3f).SetUpdate(true); 
    }

    /// <summary>
    /// Runs every frame, so any other scaling of these children is overwritten. Unselected,
    /// everything is held at 0.8. Selected, the icon and ring go back to their Init scales while
    /// indicators stay at 0.8.
    /// </summary>
    private void Update()
    {
        if (!isSelected) {

            Vector3 originalSize = new Vector3(originialScale, originialScale, originialScale);

            lootIcon.transform.localScale = originalSize;
            ring.transform.localScale = originalSize;

            if (levelObj != null) levelObj.transform.localScale = originalSize;
            if (levelUpObj != null) levelUpObj.transform.localScale = originalSize;
            if (talkObj != null) talkObj.transform.localScale = originalSize;
            if (crippledObj != null) crippledObj.transform.localScale = originalSize;
        }
        else {

            Vector3 originalSize = new Vector3(originialScale, originialScale, originialScale);

            lootIcon.transform.localScale = lootScale;
            ring.transform.localScale = ringScale;

            if (levelObj != null) levelObj.transform.localScale = originalSize;
            if (levelUpObj != null) levelUpObj.transform.localScale = originalSize;
            if (talkObj != null) talkObj.transform.localScale = originalSize;
            if (crippledObj != null) crippledObj.transform.localScale = originalSize;
        }
    }

    /// <summary>
    /// Selecting opens the pin to 30. The frame fades in when content is shown; otherwise only the
    /// dot does. Deselecting fades both out and shrinks the pin only if nothing is shown, so a loot
    /// pin stays at 30.
    /// </summary>
    public void ToggleSelection(bool value) {

        isSelected = value;

        if (value) {
            lootIcon.transform.localScale = lootScale;
            ring.transform.localScale = ringScale;

            if (isShowingIndicator) {
                frame.DOFade(1, 0.3f).SetUpdate(true);
                dot.DOFade(0.01f, 0.3f).SetUpdate(true);
            }
            else {
                frame.DOFade(0.01f, 0.3f).SetUpdate(true);
                dot.DOFade(1, 0.3f).SetUpdate(true);
            }
            transform.DOScale(30, 0.3f).SetUpdate(true);
        }
        else {
            frame.DOFade(0.01f, 0.3f).SetUpdate(true);
            dot.DOFade(0.01f, 0.3f).SetUpdate(true);

            if (isShowingIndicator) { 
                transform.DOScale(30, 0.3f).SetUpdate(true);
            }
            else {
                transform.DOScale(0.001f, 0.3f).SetUpdate(true);
            }

        }


    }

    /// <summary>
    /// Changes neither the pin's scale nor isShowingIndicator. On a collapsed pin the ring stays
    /// invisible until something opens it.
    /// </summary>
    public void UpdatePin(float percent) {
        ring.gameObject.SetActive(true);
        ring.fillAmount = percent;
    }
    public void HidePin() {
        isShowingIndicator = false;
        if (levelUpObj != null) levelUpObj.SetActive(false);
        if (talkObj != null) talkObj.SetActive(false);
        if (crippledObj != null) crippledObj.SetActive(false);
        if (levelObj != null) levelObj.SetActive(false);
        if (lootIcon != null) lootIcon.gameObject.SetActive(false);
        if (ring != null) ring.gameObject.SetActive(false);
        // A selected empty pin stays open with just the dot, the same as ToggleSelection(true)
        // with no content.
        if (isSelected) {
            frame.DOFade(0.01f, 0.3f).SetUpdate(true);
            dot.DOFade(1, 0.3f).SetUpdate(true);

            transform.DOScale(30, 0.3f).SetUpdate(true);
        }
        else {
            frame.DOFade(0.01f, 0.3f).SetUpdate(true);
            dot.DOFade(0.01f, 0.3f).SetUpdate(true);

            transform.DOScale(0.001f, 0.3f).SetUpdate(true);

        }

    }

    /// <summary>
    /// SelectTile is told before the interaction is forwarded. agent comes from Init.
    /// </summary>
    public void OnClick() {
        SelectTile.GetInstance().IngoreInputThisFrame();
        GameController.GetInstance().InteractWith(agent);
    }
}
