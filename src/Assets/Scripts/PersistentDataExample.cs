/*
 * At start, it loads a named entry through the PersistentData singleton and logs it. Two helpers
 * write a string to int.txt in the app's persistent folder and read it back.
 */
using System.IO;
using UnityEngine;

public class PersistentDataExample : MonoBehaviour
{
    public string inputstring;
    public string fileName;
    string path;


    void Start(){
        PersistentData.GetInstance().Load64String(fileName, (bool dataAvailable, string data) =>{
            if(dataAvailable){
                Debug.Log("The data " + data);
            }else{
                Debug.LogError("nothing under the name" + fileName + " exist");
            }
        });
    }

    void SaveInt(string input){
        StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/int.txt");
        writer.WriteLine(input);
        writer.Flush();
        writer.Close();
    }

    string Load(){
        string[] _data = System.IO.File.ReadAllLines(Application.persistentDataPath + "/int.txt");
        string s = " ";
        for(int i =0; i< _data.Length; i++){
            // Lines are joined with no separator after a leading space, so the lines "4" and "2"
            // give " 42".
            s += _data[i];
        }
        return s;
    }

}
