using System;
using UnityEngine;

public class SaveLoadUtility : MonoBehaviour
{
    static SaveLoadUtility mInstance;

    const string currentSlotKey = "currentSaveSlot";

    public SaveSlotData[] saveSlot = new SaveSlotData[Enum.GetNames(typeof(SaveSlots)).Length];
    SaveSlots currentSlot;

    void Awake()
    {
        mInstance = this;
        currentSlot = (SaveSlots)PlayerPrefs.GetInt(currentSlotKey);
    }

    public static SaveLoadUtility GetInstance()
    {
        return mInstance;
    }

    public void LoadAll()
    {
        for (int i = 0; i < saveSlot.Length; i++)
        {
            int slot = i;
            PersistentData.GetInstance().Load64String(FileName((SaveSlots)slot), (exists, data) =>
            {
                saveSlot[slot] = exists && data.Length > 0 ? JsonUtility.FromJson<SaveSlotData>(data) : null;
            });
        }
    }

    public void SetCurrentSlot(SaveSlots slot)
    {
        currentSlot = slot;
        PlayerPrefs.SetInt(currentSlotKey, (int)slot);
    }

    public SaveSlotData GetCurrentSlotData()
    {
        LoadAll();
        return saveSlot[(int)currentSlot];
    }

    public void DeleteSlot(SaveSlots slot)
    {
        System.IO.File.Delete(PersistentData.GetInstance().GetPath(FileName(slot)));
        saveSlot[(int)slot] = null;
    }

    public void Save(GameController gc)
    {
        SaveSlotData data = new SaveSlotData();
        data.lastPlayed = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
        saveSlot[(int)currentSlot] = data;
        PersistentData.GetInstance().SaveBinaryFormatter64String(FileName(currentSlot), JsonUtility.ToJson(data));
    }

    static string FileName(SaveSlots slot)
    {
        return "SaveSlot" + ((int)slot + 1);
    }
}
