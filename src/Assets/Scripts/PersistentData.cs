/*
 * Keeps a static reference to the most recently awoken instance and saves each string as Base64
 * text of a BinaryWriter length-prefixed string under persistentDataPath/SavedGame/<name>.txt.
 * Loading reverses the encoding and hands the result to a callback. With readableCopy on, both
 * saving and loading also write the plain string to persistentDataPath/<name>.txt. fileOpen is set
 * to true while a read or write is in progress.
 */
using UnityEngine;
using System.IO;
using System;
using System.Xml.Serialization;

public class PersistentData : MonoBehaviour
{

    private static PersistentData mInstance;
    [HideInInspector]
    public bool fileOpen;

    string key = "readableCopy";
    [SerializeField]
    private bool readableCopy = false;

    void Awake()
    {
        // Each Awake overwrites the reference, so GetInstance returns the last instance to wake,
        // and null before any has woken.
        mInstance = this;
       
        // 1 = readable, 0 = binary
        if(readableCopy)
        {
            PlayerPrefs.SetInt(key, readableCopy == true ? 1 : 0); // Save this information on the game
        }

        // The stored flag is only ever set to 1 here, so once it has been stored, an instance with
        // the field unchecked still reads back true.
        if(!readableCopy)
        {
            readableCopy = PlayerPrefs.GetInt(key) == 1 ? true : false;
        }
    }

    public static PersistentData GetInstance()
    {
        return mInstance;
    }

    #region Format 64 Bit String

    public void SaveBinaryFormatter64String(string fileName, string data)
    {
        if(readableCopy)
        {
            SaveReadableCopy(fileName, data);
        }
        Debug.Log("Trying to store " + fileName);
        fileOpen = true;
        StreamWriter stream = new StreamWriter(GetPath(fileName));
        MemoryStream ms = new MemoryStream();
        BinaryWriter file = new BinaryWriter(ms);


        Debug.Log("Memory stream ready " + GetPath(fileName));
        // Null data is stored as an empty string, and BinaryWriter prefixes the string with its
        // length, which ReadString in Load64String relies on.
        file.Write(data ?? string.Empty);
        file.Flush();
        Debug.Log("Data serialized ");
        string dt = Convert.ToBase64String(ms.ToArray());
        Debug.Log("Converted into 64 bit");
        stream.WriteLine(dt);
        Debug.Log("File written");
        stream.Close();
        fileOpen = false;
        Debug.Log("File closed");
    }

    void SaveReadableCopy(string fileName, string data)
    {
        StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/" + fileName + ".txt");
        writer.WriteLine(data);
        writer.Flush();
        writer.Close();
    }

    public void Load64String(string fileName, Action<bool, string> callback)
    {
        Debug.Log("Load 64 string");
        // A missing file gives the callback false and an empty string.
        bool exist = File.Exists(GetPath(fileName));
        if(exist)
        {
            fileOpen = true;
            StreamReader stream = new StreamReader(GetPath(fileName));
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(stream.ReadToEnd()));
            BinaryReader file = new BinaryReader(ms);
            string data = file.ReadString();
            Debug.Log("json data " + data);
            stream.Close();
            if(readableCopy)
            {
                SaveReadableCopy(fileName, data);
            }
            fileOpen = false;
            callback(exist, data);
        } else 
        {

            Debug.Log("File does not exist " + GetPath(fileName));
            callback(exist, "");
        }
    }

    #endregion

    

    #region Utilities

    public string GetPath(string fileName){
        // When the file is absent, the SavedGame folder is created so the StreamWriter in the save
        // path can open the file; creating a folder that already exists does nothing.
        if(!File.Exists(Application.persistentDataPath + "/SavedGame/" + fileName + ".txt")){
            Debug.Log("<color=red>Create a new directory</color>");
            Directory.CreateDirectory(Application.persistentDataPath + "/SavedGame/");
        }

        string path = Application.persistentDataPath + "/SavedGame/" + fileName + ".txt";
        Debug.Log("File path " + path);
        return Application.persistentDataPath + "/SavedGame/" + fileName + ".txt";
    }

    public bool FileExists(string fileName){
        File.Exists(GetPath(fileName));
        return File.Exists(GetPath(fileName));
    }


    #endregion
}
