/*
 * Builds an agent's layered portrait from sprite tables. The background takes the scene's ambient
 * light colour. Then either the male or the female layer set is turned on and the other set is
 * turned off. Each layer's sprite is chosen by using the agent's appearance numbers as indexes
 * into the matching ProfilePictureData array.
 */
using UnityEngine;
using UnityEngine.UI;

public class AgentProfilePicture : MonoBehaviour
{
    public ProfilePictureData data;
    public Image body;
    public Image hair;
    public Image clothes;
    public Image mustache;
    public Image beard;

    public Image bodyF;
    public Image hairF;
    public Image clothesF;
    public Image bg;

    public void GeneratePortrait(AIAgent agent)
    {
        bg.color = RenderSettings.ambientLight;

        if (agent.isMale)
        {
            bodyF.gameObject.SetActive(false);
            hairF.gameObject.SetActive(false);
            clothesF.gameObject.SetActive(false);

            body.gameObject.SetActive(true);
            clothes.gameObject.SetActive(true);
            hair.gameObject.SetActive(agent.hasHair);
            // facialHairType 1 shows the mustache, 2 the beard, and any other value neither.
            mustache.gameObject.SetActive(agent.facialHairType == 1);
            beard.gameObject.SetActive(agent.facialHairType == 2);
            // Indexes are not range-checked, so bodyType, upperType and hairType must be within
            // the lengths of the arrays they index.
            body.sprite = data.maleBodySprites[agent.bodyType];
            clothes.sprite = data.maleClotheSprites[agent.upperType];
            hair.sprite = data.maleHairSprites[agent.hairType];
            beard.sprite = data.beardSprites[agent.hairType];
            mustache.sprite = data.mustacheSprites[agent.hairType];
        }
        else
        {
            // The female set has no facial hair layers, so both are hidden here.
            body.gameObject.SetActive(false);
            hair.gameObject.SetActive(false);
            clothes.gameObject.SetActive(false);
            mustache.gameObject.SetActive(false);
            beard.gameObject.SetActive(false);

            bodyF.gameObject.SetActive(true);
            hairF.gameObject.SetActive(true);
            clothesF.gameObject.SetActive(true);
            bodyF.sprite = data.femaleBodySprites[agent.bodyType];
            clothesF.sprite = data.femaleClotheSprites[agent.upperType];
            hairF.sprite = data.femaleHairSprites[agent.hairType];
        }
    }
    
}
