using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Database;
using Facebook.Unity;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// This Script for UserManagement
/// </summary>
public class UserManager : MonoBehaviour
{
    public static UserManager instance;
    [SerializeField] private FireBaseScoreManager scoreManager;
    private UserData data;
    

    private string getAllTimeDataResult;
    private string getWeeklyDataResult;

    public int newScore;
    public string tempName;
    public string tempId;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
    }
    void Start()
    {
        InitialFB();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Get the information of the current user
    /// </summary>
    /// <returns> UserData object </returns>
    public UserData Get_Data()
    {
        return data;
    }

    /// <summary>
    /// Start login
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="username"></param>
    public void Login(string userId, string username)
    {
        data = new UserData();
        data.Set_UserId(userId);
        data.Set_UserName(username);
        StartCoroutine(GetUserDataFromServer());
    }


    IEnumerator GetUserDataFromServer()
    {
        
        scoreManager.GetAllTimeDataByUserId();
        scoreManager.GetWeeklyDataByUserId();
        yield return new WaitUntil(() => scoreManager.GetAllTimeStep() != 0);
        DataSnapshot AllDS = scoreManager.GetAllTimeUserData();
        if (AllDS != null && AllDS.Child("Score").Value != null)
        {
            int AllScore = int.Parse(AllDS.Child("Score").Value.ToString());
            data.Sett_AllTimeScore(AllScore);
        }
        yield return new WaitUntil(()=> scoreManager.GetWeeklyStep() != 0);
        DataSnapshot WeeklyDS = scoreManager.GetWeeklyUserData();
        if (WeeklyDS != null && WeeklyDS.Child("Score").Value != null)
        {
            int WeeklyScore = int.Parse(WeeklyDS.Child("Score").Value.ToString());
            data.Set_WeeklyScore(WeeklyScore);
        }
        print(data.GetData());
        GameObject.Find("Canvas_UI/Button_Panel/FirstPanel").SetActive(false);
        GameObject.Find("Canvas_UI/Button_Panel/SecondPanel").SetActive(true);
        GameObject.Find("Canvas_UI/Button_Panel/ThirdPanel").SetActive(true);
        PlayerPrefs.SetInt("LoginComplete", 1);
        yield break;
    }

    /// <summary>
    /// Update User's score to server
    /// </summary>
    /// <param name="score"> A score = new score </param>
    public IEnumerator UpdateScoreToServer(int score)
    {
        if (data.Sett_AllTimeScore(score))
        {
            scoreManager.SetAllTimeDataByUserId();
            yield return new WaitUntil(() => scoreManager.GetAllTimeStep() != 0);
        }
        if (data.Set_WeeklyScore(score))
        {
            scoreManager.SetWeeklyDataByUserId();
            yield return new WaitUntil(() => scoreManager.GetWeeklyStep() != 0);
        }
        print("Update Finish");
        yield break;
    }


    /// <summary>
    /// Get Current All Time Leaderboard
    /// </summary>
    /// <returns> a Coroutinue
    /// You need to wait for the Coroutinue to finish to get the current leaderboard. </returns>
    public IEnumerator GetAllTimeLeaderBoard()
    {
        scoreManager.ShowAllTimeLeaderBoard();
        yield return new WaitUntil(() => scoreManager.GetAllTimeStep() != 0);
        yield break;
    }

    /// <summary>
    /// Get Current Weekly Leaderboard
    /// </summary>
    /// <returns> a Coroutinue
    /// You need to wait for the Coroutinue to finish to get the current leaderboard. </returns>    
    public IEnumerator GetWeeklyLeaderBoard()
    {
        scoreManager.ShowWeeklyLeaderBoard();
        yield return new WaitUntil(()=> scoreManager.GetWeeklyStep() != 0);
        yield break;
    }

    /// <summary>
    /// Get AllTime Leaderboard Scores Data.
    /// </summary>
    /// <returns> A List of Scores - Order by All Time Scores </returns>
    public List<ScoreData> GetAllTimeScoreData()
    {
        return scoreManager.GetAllTimeScoreData();
    }

    /// <summary>
    /// Get Weekly Leaderboard Scores Data.
    /// </summary>
    /// <returns> A List of Scores - Order by Weekly Scores </returns>
    public List<ScoreData> GetWeeklyScoreData()
    {
        return scoreManager.GetWeeklyScoreData();
    }


    public IEnumerator Test()
    {
        yield return StartCoroutine(GetAllTimeLeaderBoard());
        foreach (ScoreData data in GetAllTimeScoreData())
        {
            print(data.GetData());
        }
        yield return StartCoroutine(GetWeeklyLeaderBoard());
        foreach (ScoreData data in GetWeeklyScoreData())
        {
            print(data.GetData());
        }
    }

    // ----------------------------------------------------------- FACEBOOK LOGIN HERE ---------------------------------------------
    private void InitialFB()
    {
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }


    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public void LoginFB()
    {
        data = new UserData();
        var perms = new List<string>() { "public_profile", "email" };
        if (!FB.IsLoggedIn)
        {
            print("new login");
            FB.LogInWithReadPermissions(perms, AuthCallback);
        } 
        else
        {
            print("logined");
            AccessToken aT = AccessToken.CurrentAccessToken;
            data.Set_UserId(aT.UserId);
            FB.API("/me?fields=first_name, last_name", HttpMethod.GET, GetFBName);
        }
    }

    private void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            AccessToken aT = AccessToken.CurrentAccessToken;
            data.Set_UserId(aT.UserId);
            FB.API("/me?fields=first_name, last_name", HttpMethod.GET, GetFBName);
        }
        else
        {
            Debug.Log("User cancelled login");
        }
    }

    private void GetFBName(IGraphResult result)
    {
        string name = "";

        if (Utilities.TryGetValue<string>(result.ResultDictionary, "first_name", out string tempFirstName))
        {
            name += tempFirstName;
        }
        if (Utilities.TryGetValue<string>(result.ResultDictionary, "last_name", out string tempLastName))
        {
            name = name + " " + tempLastName;
        }
        data.Set_UserName(name);
        StartCoroutine(GetUserDataFromServer());
    }

    public void LogoutFB()
    {
        FB.LogOut();
        PlayerPrefs.SetInt("LoginComplete",0);
        print("logout");
    }
}
