/*
 * Shows one appearance variant per category on a character by switching child GameObjects on and
 * off. Each list holds the alternatives for one category, with male and female lists kept apart.
 * Every method first turns off all entries of the categories it touches, in both gender lists, and
 * then turns on the chosen index, so at most one variant per category is visible. The Randomize
 * methods roll an index, apply it and return it, so a caller can keep the numbers and later pass
 * them to Set to rebuild the same look.
 */
using System.Collections.Generic;
using UnityEngine;

public class AgentCustomization : MonoBehaviour
{
    public List<GameObject> hairs;
    public List<GameObject> body;
    public List<GameObject> upper;
    public List<GameObject> moustache;
    public List<GameObject> beard;
    public List<GameObject> femaleHairs;
    public List<GameObject> femaleBody;
    public List<GameObject> femaleUpper;

    /// <summary>
    /// Rebuilds the whole look from stored indices, for example values returned earlier by the
    /// Randomize methods. Each index must be valid for the lists of the chosen gender, or the list
    /// indexer throws.
    /// </summary>
    public void Set(int hairType, int bodyType, int upperType, int facialHairType, bool isMale, bool hasHair)
    {
        foreach (var item in hairs)
        {
            item.SetActive(false);
        }

        foreach (var item in femaleHairs)
        {
            item.SetActive(false);
        }

        foreach (var item in body)
        {
            item.SetActive(false);
        }

        foreach (var item in femaleBody)
        {
            item.SetActive(false);
        }

        foreach (var item in upper)
        {
            item.SetActive(false);
        }

        foreach (var item in femaleUpper)
        {
            item.SetActive(false);
        }
        foreach (var item in moustache)
        {
            item.SetActive(false);
        }
        foreach (var item in beard)
        {
            item.SetActive(false);
        }
        if (isMale)
        {
            if(hasHair)
            {
                hairs[hairType].SetActive(true);
            }
            // Facial hair 0 shows nothing, 1 shows the moustache and 2 shows the beard. Both are
            // taken at the hair index rather than a separate one, so these lists need entries at
            // every hair index in use. Female characters get no facial hair.
            moustache[hairType].SetActive(facialHairType == 1);
            beard[hairType].SetActive(facialHairType == 2);
            body[bodyType].SetActive(true);
            upper[upperType].SetActive(true);
        }
        else
        {
            if (hasHair)
            {
                femaleHairs[hairType].SetActive(true);
            }
            femaleBody[bodyType].SetActive(true);
            femaleUpper[upperType].SetActive(true);
        }
    }

    public int RandomizeHair(bool hasHair, bool isMale)
    {
        foreach (var item in hairs)
        {
            item.SetActive(false);
        }
        foreach (var item in femaleHairs)
        {
            item.SetActive(false);
        }
        int hairNo = 0;
        if (isMale)
        {
            // Random.Range with ints excludes the upper bound, so with 4 hairs the result is 0 to
            // 3; an empty list gives 0, and the indexer then fails. The index is rolled and
            // returned even when hasHair is false, so the style is still known if hair is shown
            // later.
            hairNo = Random.Range(0, hairs.Count);
            if(hasHair)
            {
                hairs[hairNo].SetActive(true);
            }
        }
        else
        {
            hairNo = Random.Range(0, femaleHairs.Count);

            if (hasHair)
            {
                femaleHairs[hairNo].SetActive(true);
            }
        }
        return hairNo;
    }

    public int RandomizeFacialHair(bool isMale, int hairType)
    {
        foreach (var item in moustache)
        {
            item.SetActive(false);
        }
        foreach (var item in beard)
        {
            item.SetActive(false);
        }
        int facialHairNo = 0;
        if (isMale)
        {
            // Gives 0, 1 or 2 with equal odds: none, moustache or beard. The caller must pass the
            // hair index the character already uses, because the variant is picked from it. For
            // female characters the result stays 0 and every facial hair object stays off.
            facialHairNo = Random.Range(0, 3);

            moustache[hairType].SetActive(facialHairNo ==1);
            beard[hairType].SetActive(facialHairNo == 2);
        }

        return facialHairNo;
    }

    public int RandomizeBody(bool isMale)
    {
        foreach (var item in body)
        {
            item.SetActive(false);
        }
        foreach (var item in femaleBody)
        {
            item.SetActive(false);
        }
        int bodyType = 0;
        if (isMale)
        {
            bodyType = Random.Range(0, body.Count);
            body[bodyType].SetActive(true);
        }
        else
        {
            bodyType = Random.Range(0, femaleBody.Count);
            femaleBody[bodyType].SetActive(true);
        }
        return bodyType;
    }

    public int RandomizeUpper(bool isMale)
    {
        foreach (var item in upper)
        {
            item.SetActive(false);
        }
        foreach (var item in femaleUpper)
        {
            item.SetActive(false);
        }
        int upperType = 0;
        if (isMale)
        {
            upperType = Random.Range(0, upper.Count);
            upper[upperType].SetActive(true);
        }
        else
        {
            upperType = Random.Range(0, femaleUpper.Count);
            femaleUpper[upperType].SetActive(true);
        }

        return upperType;
    }

    /// <summary>
    /// Switches only the given upper entry and leaves the others alone. Passing the index that Set
    /// or RandomizeUpper applied hides or restores the current clothes.
    /// </summary>
    public void HideClothes(int clothesType, bool value, bool isMale)
    {
        if (isMale)
        {
            upper[clothesType].SetActive(value);
        }
        else
        {
            femaleUpper[clothesType].SetActive(value);
        }
    }
}
