using UnityEngine;
#if UNITY_EDITOR
#else
using GooglePlayGames;
#endif
using UnityEngine.SocialPlatforms;

public class LeaderboardManager : Singleton<LeaderboardManager>
{
    private bool isLoggedIn;
    private bool isLoggedIn2;
    private bool isFirstTime = true;
    private int score;

    public bool IsLoggedIn
    {
        get
        {
            // value is not available in playerprefs
            if (!PlayerPrefs.HasKey("is_logged_in"))
            {
                PlayerPrefs.SetInt("is_logged_in", 0);
            }

            isLoggedIn = PlayerPrefs.GetInt("is_logged_in") == 1;
            return isLoggedIn;
        }
        set
        {
            isLoggedIn = value;

            // save in player prefs
            PlayerPrefs.SetInt("is_logged_in", isLoggedIn ? 1 : 0);
        }
    }

    public bool IsFirstTime
    {
        get
        {
            // value is not available in playerprefs
            if (!PlayerPrefs.HasKey("is_first_time"))
            {
                PlayerPrefs.SetInt("is_first_time", 1);
            }

            isFirstTime = PlayerPrefs.GetInt("is_first_time") == 1;
            return isFirstTime;
        }
        set
        {
            isFirstTime = value;

            // save in player prefs
            PlayerPrefs.SetInt("is_first_time", isFirstTime ? 1 : 0);
        }
    }

    public bool IsLoggedIn2
    {
        get
        {
            return isLoggedIn2;
        }
        set
        {
            isLoggedIn2 = value;
        }
    }

    public int Score
    {
        get
        {
            // value is not available in playerprefs
            if (!PlayerPrefs.HasKey("leaderboard_score"))
            {
                PlayerPrefs.SetInt("leaderboard_score", 0);
            }

            score = PlayerPrefs.GetInt("leaderboard_score");
            return score;
        }
        set
        {
            score = value;

            // save in player prefs
            PlayerPrefs.SetInt("leaderboard_score", score);
        }
    }

    void Awake()
    {
        #if UNITY_EDITOR
        #else
        // enable debug logging (for testing/debugging use).
        PlayGamesPlatform.DebugLogEnabled = true;

        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();
        #endif

        if (IsLoggedIn)
        {
            LogIn();
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void LogIn()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            // handle success or failure
            if (success)
            {
                IsLoggedIn = true;
                IsLoggedIn2 = true;

                if (IsFirstTime)
                {
                    IsFirstTime = false;
                    Singleton<CloudDataManager>.Instance.CreateObject();
                }
                else
                {
                    Singleton<CloudDataManager>.Instance.RetrieveDataObject();
                }

                Debug.Log("Login Sucess");
            }
            else
            {
                Debug.Log("Login failed");
            }
        });
    }

    public void OnShowLeaderBoard()
    {
        if (IsLoggedIn)
        {
            #if UNITY_EDITOR
            #else
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(Constants.leaderboard);
            #endif
        }
        else
        {
            LogIn();
        }
    }

    public void OnAddScoreToLeaderBorad(int score)
    {
       
        if (Social.localUser.authenticated)
        {       
            Social.ReportScore(score, Constants.leaderboard, (bool success) =>
            {
                if (success)
                {
                    Debug.Log("Update Score Success");
                }
                else
                {
                    Debug.Log("Update Score Fail");
                }
            });
        }
    }


    public void OnLogOut()
    {
        IsLoggedIn = false;
        IsLoggedIn2 = false;
        #if UNITY_EDITOR
        #else
        ((PlayGamesPlatform)Social.Active).SignOut();
        #endif
    }

    public string GetGooglePlayUsername()
    {
        return Social.localUser.userName;
    }

    public void AddScore(int scoreToAdd)
    {
        Score += (scoreToAdd);
        OnAddScoreToLeaderBorad(Score);
    }
}
