/*
 * Checks that the game's data assets match the enums the scripts index them by. For every
 * language, the string arrays of its localization asset must add up to
 * LocalizationData.GetTotalLength() and contain no blank text. Each data set must hold exactly one
 * entry per name of its enum.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's data assets, as Resources.Load reads them: an entry for every value the scripts index them by.
public class DataTests : Game
{
    [Fact]
    public void EveryLanguageHasATextForEachEntry()
    {
        foreach (Languages language in Enum.GetValues(typeof(Languages)))
        {
            LocalizationData data = Resources.Load<LocalizationData>("Localization/" + language);
            // Every public field of LocalizationData is cast to string[], so a public field of any
            // other type would throw InvalidCastException here.
            string[][] lists = typeof(LocalizationData).GetFields().Select(f => (string[])f.GetValue(data)).ToArray();
            Assert.Equal(LocalizationData.GetTotalLength(), lists.Sum(l => l.Length));
            Assert.DoesNotContain(lists.SelectMany(l => l), string.IsNullOrEmpty);
        }
    }

    [Fact]
    public void EveryDataSetHasAnEntryForEachValue()
    {
        Assert.Equal(Enum.GetNames(typeof(Building)).Length, Resources.Load<BuildingData>("Data/Buildings").BuildingsData.Length);
        Assert.Equal(Enum.GetNames(typeof(Item)).Length, Resources.Load<ItemData>("Data/Items").itemsData.Length);
        Assert.Equal(Enum.GetNames(typeof(Jobs)).Length, Resources.Load<JobData>("Data/Jobs").mJobsData.Length);
        Assert.Equal(Enum.GetNames(typeof(Resource)).Length, Resources.Load<ResourceData>("Data/Resources").StorageBuilding.Length);
        Assert.Equal(Enum.GetNames(typeof(WorldMapTile)).Length, Resources.Load<IslandData>("Data/Islands").islandsData.Length);
    }
}
