/*
 * A ScriptableObject holding every translated string for one language, with one array per
 * category, each indexed by an enum's integer value. Initialize slices a flat string array into
 * these arrays in a fixed category order, reading from a start index onward. GetTotalLength sums
 * the same category sizes, giving how many consecutive entries one language takes up. The getters
 * cast an enum value to int and index the matching array; quest dialogue stores three lines per
 * value and joins them with newlines.
 */
using UnityEngine;

public class LocalizationData : ScriptableObject
{
    /// <summary>
    /// After Initialize, each array's length equals the number of names in its enum, so an enum's
    /// integer value is its index.
    /// </summary>
    public string[] resourceNames;
    public string[] itemNames;
    public string[] jobNames;
    public string[] buildingNames;
    public string[] messageNames;
    public string[] uiNames;
    public string[] skillNames;
    public string[] cutsceneNames;
    public string[] mainQuestNames;
    /// <summary>
    /// This array holds three entries per QuestDialogue value, so value n owns indices 3n, 3n+1 and
    /// 3n+2.
    /// </summary>
    public string[] questDialogueNames;
    /// <summary>
    /// The description arrays are sized by the same enums as the name arrays (Building, Item,
    /// WorldMapTile), so a name and its description share an index.
    /// </summary>
    public string[] buildingDescriptionNames;
    public string[] itemDescriptionNames;
    public string[] islandDescriptionNames;
    public string[] cutsceneTwoNames;
    public string[] cutsceneThreeNames;
    public string[] worldMapIslandNames;
    public string[] actionNames;
    public string[] tutorialNames;
    public string[] menuNames;

    /// <summary>
    /// The terms match the array sizes built in Initialize, including three entries per
    /// QuestDialogue value and two arrays each for Building, Item and WorldMapTile. For example, 4
    /// QuestDialogue names add 12 to the total. If a category is added to Initialize but not here,
    /// or the other way round, callers will compute the wrong length.
    /// </summary>
    public static int GetTotalLength()
    {
        int total = System.Enum.GetNames(typeof(Resource)).Length
            + System.Enum.GetNames(typeof(Item)).Length
            + System.Enum.GetNames(typeof(Jobs)).Length
            + System.Enum.GetNames(typeof(Building)).Length
            + System.Enum.GetNames(typeof(Messages.Message)).Length
            + System.Enum.GetNames(typeof(UITexts)).Length
            + System.Enum.GetNames(typeof(Skills)).Length
            + System.Enum.GetNames(typeof(StartCutscene)).Length
            + System.Enum.GetNames(typeof(MainQuestTexts)).Length
            + System.Enum.GetNames(typeof(QuestDialogue)).Length * 3
            + System.Enum.GetNames(typeof(Building)).Length
            + System.Enum.GetNames(typeof(Item)).Length
            + System.Enum.GetNames(typeof(WorldMapTile)).Length
            + System.Enum.GetNames(typeof(SecondCutscene)).Length
            + System.Enum.GetNames(typeof(ThirdCutscene)).Length
            + System.Enum.GetNames(typeof(WorldMapTile)).Length
            + System.Enum.GetNames(typeof(GoapActions)).Length
            + System.Enum.GetNames(typeof(Tutorial)).Length
            + System.Enum.GetNames(typeof(MenuTexts)).Length;
        Debug.Log("total is " + total);
        return total;
    }

    /// <summary>
    /// data must hold at least startIndex + GetTotalLength() entries from startIndex onward, or a
    /// read throws IndexOutOfRangeException. The arrays are rebuilt on every call, so earlier
    /// contents are replaced.
    /// </summary>
    public void Initialize(string[] data, int startIndex, int stopIndex)
    {
        resourceNames = new string[System.Enum.GetNames(typeof(Resource)).Length];
        itemNames = new string[System.Enum.GetNames(typeof(Item)).Length];
        jobNames = new string[System.Enum.GetNames(typeof(Jobs)).Length];
        buildingNames = new string[System.Enum.GetNames(typeof(Building)).Length];
        messageNames = new string[System.Enum.GetNames(typeof(Messages.Message)).Length];
        uiNames = new string[System.Enum.GetNames(typeof(UITexts)).Length];
        skillNames = new string[System.Enum.GetNames(typeof(Skills)).Length];
        cutsceneNames = new string[System.Enum.GetNames(typeof(StartCutscene)).Length];
        mainQuestNames = new string[System.Enum.GetNames(typeof(MainQuestTexts)).Length];
        questDialogueNames = new string[System.Enum.GetNames(typeof(QuestDialogue)).Length * 3];
        buildingDescriptionNames = new string[System.Enum.GetNames(typeof(Building)).Length];
        itemDescriptionNames = new string[System.Enum.GetNames(typeof(Item)).Length];
        islandDescriptionNames = new string[System.Enum.GetNames(typeof(WorldMapTile)).Length];
        cutsceneTwoNames = new string[System.Enum.GetNames(typeof(SecondCutscene)).Length];
        cutsceneThreeNames = new string[System.Enum.GetNames(typeof(ThirdCutscene)).Length];
        worldMapIslandNames = new string[System.Enum.GetNames(typeof(WorldMapTile)).Length];
        actionNames = new string[System.Enum.GetNames(typeof(GoapActions)).Length];
        tutorialNames = new string[System.Enum.GetNames(typeof(Tutorial)).Length];
        menuNames = new string[System.Enum.GetNames(typeof(MenuTexts)).Length];

        // One running index is shared by every loop, so each category starts where the previous
        // one ended. With startIndex 100 and 5 Resource names, the item names begin at data[105].
        int index = startIndex;


        for (int i = 0; i < resourceNames.Length; i++)
        {
            resourceNames[i] = data[index++];
        }
        // The first entry of each category is logged once that category is filled.
        Debug.Log("first resource " + resourceNames[0]);

        for (int i = 0; i < itemNames.Length; i++)
        {
            itemNames[i] = data[index++];
        }
        Debug.Log("first Item " + itemNames[0]);

        for (int i = 0; i < jobNames.Length; i++)
        {
            jobNames[i] = data[index++];
        }
        Debug.Log("first Jobs " + jobNames[0]);

        for (int i = 0; i < buildingNames.Length; i++)
        {
            buildingNames[i] = data[index++];
        }
        Debug.Log("first Building " + buildingNames[0]);

        for (int i = 0; i < messageNames.Length; i++)
        {
            messageNames[i] = data[index++];
        }
        Debug.Log("first Message " + messageNames[0]);

        for (int i = 0; i < uiNames.Length; i++)
        {
            uiNames[i] = data[index++];
        }
        Debug.Log("first UI " + uiNames[0]);

        for (int i = 0; i < skillNames.Length; i++)
        {
            skillNames[i] = data[index++];
        }
        Debug.Log("first Skills " + skillNames[0]);

        for (int i = 0; i < cutsceneNames.Length; i++)
        {
            cutsceneNames[i] = data[index++];
        }
        Debug.Log("first CutsceneTexts " + cutsceneNames[0]);

        for (int i = 0; i < mainQuestNames.Length; i++)
        {
            mainQuestNames[i] = data[index++];
        }
        Debug.Log("first main quest " + mainQuestNames[0]);

        // dialogueIndex counts 0..3n-1 alongside index, reading the three lines for each
        // QuestDialogue value in turn.
        int dialogueIndex = 0;
        for (int i = 0; i < System.Enum.GetNames(typeof(QuestDialogue)).Length; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                questDialogueNames[dialogueIndex++] = data[index++];
            }
        }
        Debug.Log("first ship message " + questDialogueNames[0]);

        // From here the reading order is building descriptions, item descriptions, island
        // descriptions, the second and third cutscenes, island names, actions, tutorial and menu.
        // The rows of data must follow this same order.
        for (int i = 0; i < buildingDescriptionNames.Length; i++)
        {
            buildingDescriptionNames[i] = data[index++];
        }
        Debug.Log("first building description " + buildingDescriptionNames[0]);

        for (int i = 0; i < itemDescriptionNames.Length; i++)
        {
            itemDescriptionNames[i] = data[index++];
        }
        Debug.Log("first item description " + itemDescriptionNames[0]);

        for (int i = 0; i < islandDescriptionNames.Length; i++)
        {
            islandDescriptionNames[i] = data[index++];
        }
        Debug.Log("first island description " + islandDescriptionNames[0]);

        for (int i = 0; i < cutsceneTwoNames.Length; i++)
        {
            cutsceneTwoNames[i] = data[index++];
        }
        Debug.Log("first cutsceneTwoNames " + cutsceneTwoNames[0]);

        for (int i = 0; i < cutsceneThreeNames.Length; i++)
        {
            cutsceneThreeNames[i] = data[index++];
        }
        Debug.Log("first cutsceneThreeNames " + cutsceneThreeNames[0]);

        // Island names are read after the third cutscene, not next to the island descriptions,
        // even though both arrays are sized by WorldMapTile.
        for (int i = 0; i < worldMapIslandNames.Length; i++)
        {
            worldMapIslandNames[i] = data[index++];
        }
        Debug.Log("first worldMapIslandNames " + worldMapIslandNames[0]);

        for (int i = 0; i < actionNames.Length; i++)
        {
            actionNames[i] = data[index++];
        }
        Debug.Log("first actionNames " + actionNames[0]);

        for (int i = 0; i < tutorialNames.Length; i++)
        {
            tutorialNames[i] = data[index++];
        }
        Debug.Log("first tutorialNames " + tutorialNames[0]);

        for (int i = 0; i < menuNames.Length; i++)
        {
            menuNames[i] = data[index++];
        }
        Debug.Log("first menuNames " + menuNames[0]);

    }

    /// <summary>
    /// Each getter indexes its array with the enum's integer value. A value outside the enum's
    /// declared range throws IndexOutOfRangeException.
    /// </summary>
    public string GetLocalizedResourceName(Resource r)
    {
        return resourceNames[(int)r];
    }
    public string GetLocalizedItemName(Item r)
    {
        return itemNames[(int)r];
    }

    public string GetLocalizedItemDescription(Item r)
    {
        return itemDescriptionNames[(int)r];
    }

    public string GetLocalizedJobName(Jobs r)
    {
        return jobNames[(int)r];
    }

    public string GetLocalizedBuildingName(Building r)
    {
        return buildingNames[(int)r];
    }

    public string GetLocalizedBuildingDescription(Building r)
    {
        return buildingDescriptionNames[(int)r];
    }
    public string GetLocalizedMessageName(Messages.Message r)
    {
        return messageNames[(int)r];
    }
    public string GetLocalizedUIName(UITexts r)
    {
        return uiNames[(int)r];
    }
    public string GetLocalizedFirstCutsceneName(StartCutscene r)
    {
        return cutsceneNames[(int)r];
    }

    public string GetLocalizedSecondCutsceneName(SecondCutscene r)
    {
        return cutsceneTwoNames[(int)r];
    }

    public string GetLocalizedThirdCutsceneName(ThirdCutscene r)
    {
        return cutsceneThreeNames[(int)r];
    }

    public string GetLocalizedSkillName(Skills r)
    {
        return skillNames[(int)r];
    }
    public string GetLocalizedMainQuestName(MainQuestTexts r)
    {
        return mainQuestNames[(int)r];
    }

    public string GetLocalizedIslandDescription(WorldMapTile r)
    {
        return islandDescriptionNames[(int)r];
    }

    public string GetLocalizedQuestDialogueName(QuestDialogue r)
    {
        // Value 2 reads entries 6, 7 and 8 and joins them with "\n" into one three-line string.
        int index = (int)r * 3;
        return questDialogueNames[index] + "\n" + questDialogueNames[index + 1] + "\n" + questDialogueNames[index + 2];
    }
    public string GetLocalizedActionName(GoapActions r)
    {
        return actionNames[(int)r];
    }
    public string GetLocalizedIslandName(WorldMapTile r)
    {
        return worldMapIslandNames[(int)r];
    }

    public string GetLocalizedTutorialName(Tutorial r)
    {
        return tutorialNames[(int)r];
    }

    public string GetLocalizedMenuName(MenuTexts r)
    {
        return menuNames[(int)r];
    }
}
