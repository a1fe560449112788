using UnityEngine;

// The game's wrapper of Apple's Game Center. There is no Game Center here: the sign-in answers
// "not signed in", so achievements are neither posted nor shown.
public class GameCenter : MonoBehaviour
{
    static GameCenter mInstance;

    public bool iOSGCcomplete;
    bool isSignedIn;

    void Awake()
    {
        mInstance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Authenticate(OnAuthenticated);
    }

    public static GameCenter GetInstance()
    {
        return mInstance;
    }

    void Authenticate(System.Action<bool> callback)
    {
        callback(false);
    }

    void OnAuthenticated(bool success)
    {
        isSignedIn = success;
        Debug.Log("Game Center signed in: " + isSignedIn);
        iOSGCcomplete = true;
    }

    // Only a signed-in player can post or see achievements, and no one signs in here.
    public void PostAchievement(string id, double percent, int steps)
    {
        Debug.Log("Game Center signed in: " + isSignedIn + ", achievement " + id + " " + percent + "% not posted");
    }

    public void ShowAchievements()
    {
        Debug.Log("Game Center signed in: " + isSignedIn + ", achievements not shown");
    }
}
