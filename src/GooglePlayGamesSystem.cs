/*
 * ScriptableObject that configures Google Play Games with saved games enabled, activates it as the
 * Social platform and signs the player in. Whatever the sign-in result, the save system loads
 * data; only success sets connected and raises googleConnected. InitializeGoogle must run before
 * the Show methods, which do nothing unless the local user is authenticated.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Google Play Games System", menuName = "Systems/Google Play Games System")]
public class GooglePlayGamesSystem : ScriptableObject
{
    [Header("If player is connected to google play")]
    public bool connected;
    public GameEvent googleConnected;
    public SaveLoadSystem saveSystem;

    private bool tryAgain;
    
    public void InitializeGoogle()
    {
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
                .EnableSavedGames()
                .Build();

        // Activate makes PlayGamesPlatform back UnityEngine.Social, so the later Social.localUser
        // calls go through Google Play Games.
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.Activate();
        GoogleConnect();
    }

    public void GoogleConnect(){
        // An already-authenticated user skips the sign-in dialog but gets the same load, flag and
        // event steps as a successful sign-in.
        if (!UnityEngine.Social.localUser.authenticated){
            Social.localUser.Authenticate((bool success) =>
        {
            if(success){
                if(!PlayerPrefs.HasKey("GoogleConnected")){
                    // Records that a sign-in has succeeded at least once; nothing here clears it.
                    PlayerPrefs.SetInt("GoogleConnected", 1);
                }
                
                connected = true;
                saveSystem.LoadData();
                googleConnected.Raise();
                PopUpManager.instance.ShowMessage("Google Connected", 0.0f);
            } else {
                PopUpManager.instance.ShowMessage("Google Not Connected", 0.0f);
                // Data is loaded on failure as well, so loading does not depend on sign-in.
                saveSystem.LoadData();
                connected = false;
            }
        });
        } else {
           connected = true;
           saveSystem.LoadData();
            googleConnected.Raise();
            PopUpManager.instance.ShowMessage("Google Already Connected", 0.0f);
        }
    }

    public void ShowAchievements(){
        if (UnityEngine.Social.localUser.authenticated){
                UnityEngine.Social.ShowAchievementsUI();
                
            } else {
            }
    }
    
    public void ShowLeaderboard(){
        if (UnityEngine.Social.localUser.authenticated){
                GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
                
            } else {
            }
    }
}
