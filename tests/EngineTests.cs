/*
 * Runs two scripts on their own objects on the headless player loop. PersistentData saves a string
 * and loads it back, with a readable copy kept or not according to the readableCopy preference.
 * SaveIndicator shows its fill and then hides again while game time is stopped.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The first scripts in the build, joined as a scene would join them and run on the headless player loop.
public class EngineTests : Game
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PersistentDataSavesAStringAndLoadsItBack(bool readableCopy)
    {
        // The preference is set before the component is added, so it is already in place when the
        // save runs.
        PlayerPrefs.SetInt("readableCopy", readableCopy ? 1 : 0);
        PersistentData data = Add<PersistentData>("PersistentData");
        data.SaveBinaryFormatter64String("slot", "{\"day\":3}");

        string loaded = null;
        data.Load64String("slot", (exists, text) => loaded = exists ? text : null);

        Assert.Equal("{\"day\":3}", loaded);
        // The text on disk differs from the string saved, so the string is stored encoded.
        // slot.txt exists only when readableCopy is 1.
        Assert.NotEqual(loaded, File.ReadAllText(data.GetPath("slot")).Trim());
        Assert.Equal(readableCopy, File.Exists(Path.Combine(dataPath, "slot.txt")));
    }

    [Fact]
    public void SaveIndicatorFillsThenHidesItself()
    {
        SaveIndicator indicator = Add<SaveIndicator>("SaveIndicator");
        indicator.saveIndicatorObject = new GameObject("Indicator");
        indicator.saveFill = indicator.saveIndicatorObject.AddComponent<Image>();
        Headless.RunFrame();
        Assert.False(indicator.saveIndicatorObject.activeSelf);

        // Time.timeScale is 0, so the fill can only advance on unscaled time. Fifteen frames in,
        // it is between half and 0.9; twenty frames later it is full and hidden.
        Time.timeScale = 0;
        indicator.ShowNotification();
        Headless.RunFrames(15);
        Assert.True(indicator.saveIndicatorObject.activeSelf);
        Assert.InRange(indicator.saveFill.fillAmount, 0.5f, 0.9f);

        Headless.RunFrames(20);
        Assert.False(indicator.saveIndicatorObject.activeSelf);
        Assert.Equal(1f, indicator.saveFill.fillAmount);
    }
}
