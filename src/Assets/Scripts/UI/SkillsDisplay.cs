/*
 * Displays up to five learned skills of the AIAgent passed to Reset, and shows a skill's localized
 * name when its slot is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillsDisplay : MonoBehaviour
{
    [SerializeField]
    private Text traitDescription;
    [SerializeField]
    private Image[] skillIcons = new Image[5];
    [SerializeField]
    GameObject[] skillBg = new GameObject[5];
    private AIAgent current;

    /// <summary>
    /// Reset must run before the other methods, since they read the stored agent.
    /// </summary>
    public void Reset(AIAgent agent)
    {
        current = agent;
        traitDescription.text = "";
    }
    public void UpdateSkillsDisplay()
    {
        // Slot i gets the icon of the i-th learned skill; slots past the learned count are hidden,
        // e.g. with two skills only slots 0 and 1 show.
        for (int i = 0; i < skillIcons.Length; i++)
        {
            if (current.myStats.skillsLearned.Count > i)
            {
                skillBg[i].gameObject.SetActive(true);
                skillIcons[i].sprite = GameController.GetInstance().skillData.GetIcon(current.myStats.skillsLearned[i]);
            }
            else
            {
                skillBg[i].gameObject.SetActive(false);
            }
        }
    }
    public void SkillClick(int index)
    {
        if (current.myStats.skillsLearned.Count > index)
        {
            traitDescription.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedSkillName(current.myStats.skillsLearned[index]);
        }
        else
        {
            traitDescription.text = "";
        }
    }
}
