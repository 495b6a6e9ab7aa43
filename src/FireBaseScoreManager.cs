/*
 * Stores player scores and bounded leaderboards in the Firebase Realtime Database under two
 * parallel trees, AllTime and Weekly. Each tree holds a per-user node User/<id> with Name and
 * Score, and a Leaderboard list of Id/Name/Score maps. Writing a score sets the user node and then
 * runs a transaction that fits the player into the leaderboard. Reading a board also runs a
 * transaction, whose handler sorts by descending score, builds ranked ScoreData lists and records
 * the player's rank on UserData. Each operation is asynchronous and reports through getAllTimeStep
 * or getWeeklyStep, which UserManager coroutines poll before calling the getters.
 */
using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;

public class FireBaseScoreManager : MonoBehaviour
{
    /// <summary>
    /// Root reference assigned in Start; the Set methods write user nodes through it, so they
    /// cannot run before Start has completed.
    /// </summary>
    public DatabaseReference reference;
    private List<ScoreData> allTimeScoreDatalist;
    private List<ScoreData> weeklyScoreDataList;
    private DataSnapshot allTimeUserData;
    private DataSnapshot weeklyUserData;

    /// <summary>
    /// Status flags polled by UserManager: 0 while an operation is pending, 1 on success, -1 on
    /// failure. The user read, the leaderboard update and the leaderboard read of one tree all
    /// reset and report through the same flag, so only one operation per tree should be awaited at
    /// a time.
    /// </summary>
    private int getAllTimeStep = 0,getWeeklyStep = 0;

    // Start is called before the first frame update
    void Start()
    {
        FirebaseApp.DefaultInstance.SetEditorDatabaseUrl("https://YOUR-PROJECT-ID.firebaseio.com/");
        reference = FirebaseDatabase.DefaultInstance.RootReference;        
    }

    public void GetAllTimeDataByUserId()
    {
        // Clearing the old snapshot first means that a failed request leaves null, which
        // GetUserDataFromServer treats the same as a user with no stored score.
        allTimeUserData = null;
        getAllTimeStep = 0;
        // ContinueWith without a scheduler runs the callback on a thread-pool thread, so results
        // reach the main thread only through these fields, read after the step becomes nonzero.
        FirebaseDatabase.DefaultInstance.GetReference("AllTime/User/" + UserManager.instance.Get_Data().Get_UserId()).GetValueAsync().ContinueWith(task =>
        {
            if (task.IsFaulted)
            {
                // Handle the error...
                print("error " + task.Exception);
                getAllTimeStep = -1;
            }
            else if (task.IsCompleted)
            {
                // A user with no node still succeeds here; the snapshot's Score child then has a
                // null Value, which callers check.
                DataSnapshot snapshot = task.Result;
                print("success");
                getAllTimeStep = 1;
                allTimeUserData = snapshot;
            }
        });
    }

    /// <summary>
    /// Null until GetAllTimeDataByUserId succeeds; read it only after GetAllTimeStep returns 1.
    /// </summary>
    public DataSnapshot GetAllTimeUserData()
    {
        return allTimeUserData;
    }

    /// <summary>
    /// Weekly counterpart of GetAllTimeDataByUserId, reading Weekly/User/&lt;id&gt; and reporting
    /// through getWeeklyStep.
    /// </summary>
    public void GetWeeklyDataByUserId()
    {
        weeklyUserData = null;
        getWeeklyStep = 0;
        FirebaseDatabase.DefaultInstance.GetReference("Weekly/User/" + UserManager.instance.Get_Data().Get_UserId()).GetValueAsync().ContinueWith(task =>
        {
            if (task.IsFaulted)
            {
                // Handle the error...
                print("error " + task.Exception);
                getWeeklyStep = -1;
            }
            else if (task.IsCompleted)
            {
                DataSnapshot snapshot = task.Result;
                print("success");
                getWeeklyStep = 1;
                weeklyUserData = snapshot;
            }
        });
    }

    public DataSnapshot GetWeeklyUserData()
    {
        return weeklyUserData;
    }

    /// <summary>
    /// Set the data by using information from the current User Data
    /// </summary>
    public void SetAllTimeDataByUserId()
    {
        // The two SetValueAsync writes are not awaited; getAllTimeStep afterwards reflects only
        // the leaderboard transaction started below.
        UserData userData = UserManager.instance.Get_Data();
        reference.Child("AllTime/User/" + userData.Get_UserId()).Child("Name").SetValueAsync(userData.Get_UserName());
        reference.Child("AllTime/User/" + userData.Get_UserId()).Child("Score").SetValueAsync(userData.Get_AllTimeScore());

        UpdateAllTimeLeaderBoard();
    }

    /// <summary>
    /// Weekly counterpart of SetAllTimeDataByUserId, writing the weekly score and then updating the
    /// weekly board.
    /// </summary>
    public void SetWeeklyDataByUserId()
    {
        UserData userData = UserManager.instance.Get_Data();
        reference.Child("Weekly/User/" + userData.Get_UserId()).Child("Name").SetValueAsync(userData.Get_UserName());
        reference.Child("Weekly/User/" + userData.Get_UserId()).Child("Score").SetValueAsync(userData.Get_WeeklyScore());

        UpdateWeeklyLeaderBoard();
    }

    void UpdateAllTimeLeaderBoard()
    {
        getAllTimeStep = 0;
        // A transaction is used because the list is shared by all players: Firebase reruns the
        // handler on the latest server value instead of overwriting other submissions.
        FirebaseDatabase.DefaultInstance
          .GetReference("AllTime/Leaderboard")
          .RunTransaction(AddScoreToAllTimeLeaderBoard)
          .ContinueWith(task => {
              if (task.Exception != null)
              {
                  // Handle the error...
                  print("error " + task.Exception);
                  getAllTimeStep = -1;
              }
              else if (task.IsCompleted)
              {
                  print("success");
                  getAllTimeStep = 1;
              }
          });
        print("Update Alltime");
    }

    // Update leaderboard with player score.
    TransactionResult AddScoreToAllTimeLeaderBoard(MutableData mutableData)
    {
        // Set up the information about the new players and their score.
        int newScore = UserManager.instance.Get_Data().Get_AllTimeScore();
        // The handler may run more than once, first on cached data and then on server data, so the
        // player's current values are read from UserManager on each run.
        string newPlayerId = UserManager.instance.Get_Data().Get_UserId();
        string newPlayerName = UserManager.instance.Get_Data().Get_UserName();

        // No leaderboard data, create a new leaderboard.
        bool update = true;
        // An array-like node arrives as List<object>; an empty node or any other shape yields null
        // and starts a fresh list.
        var leaderboard = mutableData.Value as List<object>;
        if (leaderboard == null)
        {
            leaderboard = new List<object>();
        }
        else if (mutableData.ChildrenCount >= GameConstant.LEADERBOARD_ALLTIMEAMOUNT)
        {
            // If the current list of players is already full, we can skip adding the player 
            // if they don't outscore any of the others.
            long minScore = long.MaxValue;
            // On a full board, one pass finds both the lowest-scoring entry (minVal) and the
            // player's own entry (Val). The pass stops at the player's entry, because a found
            // entry is replaced whatever the minimum is.
            object minVal = null;
            object Val = null;
            foreach (var child in leaderboard)
            {
                if (!(child is Dictionary<string, object>))
                {
                    continue;
                }
                if (((Dictionary<string, object>)child)["Score"] != null)
                {
                    int childScore = System.Convert.ToInt32(((Dictionary<string, object>)child)["Score"]);
                    if (childScore < minScore)
                    {
                        minScore = childScore;
                        minVal = child;
                    }
                } 
                if (((Dictionary<string, object>)child)["Id"] != null && ((Dictionary<string, object>)child)["Id"].ToString() == newPlayerId)
                {
                    Val = child;
                    break;
                }
            }
            // Example with a full board of 50, 30 and 80 and no entry for this player: a new score
            // of 40 beats the minimum of 30, so the 30 entry is dropped and 40 is appended. A new
            // score of 20 sets update to false and leaves the data unchanged. A tie at 30 still
            // replaces the old entry, because only a strictly greater minimum blocks the update.
            if (Val != null)
            {
                leaderboard.Remove(Val);
            } 
            else if (minScore > newScore)
            {
                update = false;
            } 
            else
            {
                // Remove the previous Lowest Score User.
                leaderboard.Remove(minVal);
            }
        }
        else
        {
            // Below capacity any score is accepted; removing the player's earlier entry keeps one
            // entry per Id, so a resubmission replaces it instead of duplicating it.
            object Val = null;
            foreach (var child in leaderboard)
            {
                if (!(child is Dictionary<string, object>))
                {
                    continue;
                }
                if ((string)((Dictionary<string, object>)child)["Id"] == newPlayerId)
                {
                    Val = child;
                    break;
                }
            }
            if (Val != null)
            {
                leaderboard.Remove(Val);
            }
        }

        if (update)
        {
            // Now add the new score as a new entry to the list.
            Dictionary<string, object> newScoreMap = new Dictionary<string, object>();
            // The entry is appended without keeping any order; SortList orders the list only when
            // a board is shown.
            newScoreMap["Id"] = newPlayerId;
            newScoreMap["Name"] = newPlayerName;
            newScoreMap["Score"] = newScore;
            leaderboard.Add(newScoreMap);
            // Value is assigned only when the list changed; otherwise the data is committed as it
            // was read.
            mutableData.Value = leaderboard;
        }
        print("End");
        return TransactionResult.Success(mutableData);
    }

    /// <summary>
    /// Weekly counterpart of UpdateAllTimeLeaderBoard, running against Weekly/Leaderboard and
    /// reporting through getWeeklyStep.
    /// </summary>
    void UpdateWeeklyLeaderBoard()
    {
        getWeeklyStep = 0;
        FirebaseDatabase.DefaultInstance
          .GetReference("Weekly/Leaderboard")
          .RunTransaction(AddScoreToWeeklyLeaderBoard)
          .ContinueWith(task => {
              if (task.Exception != null)
              {
                  // Handle the error...
                  print("error " + task.Exception);
                  getWeeklyStep = -1;
              }
              else if (task.IsCompleted)
              {
                  print("success");
                  getWeeklyStep = 1;
              }
          });
        print("Update Weekly");
    }

    // Update leaderboard with player score.
    TransactionResult AddScoreToWeeklyLeaderBoard(MutableData mutableData)
    {
        // Set up the information about the new players and their score.
        int newScore = UserManager.instance.Get_Data().Get_WeeklyScore();
        // Same replacement rules as AddScoreToAllTimeLeaderBoard, but it uses the weekly score and
        // LEADERBOARD_WEEKLYAMOUNT as the capacity.
        string newPlayerId = UserManager.instance.Get_Data().Get_UserId();
        string newPlayerName = UserManager.instance.Get_Data().Get_UserName();

        // No leaderboard data, create a new leaderboard.
        bool update = true;
        var leaderboard = mutableData.Value as List<object>;
        if (leaderboard == null)
        {
            leaderboard = new List<object>();
        } 
        else if (mutableData.ChildrenCount >= GameConstant.LEADERBOARD_WEEKLYAMOUNT)
        {
            // If the current list of players is already full, we can skip adding the player 
            // if they don't outscore any of the others.
            long minScore = long.MaxValue;
            object minVal = null;
            object Val = null;
            foreach (var child in leaderboard)
            {
                if(!(child is Dictionary<string, object>))
                {
                    continue;
                }
                if (((Dictionary<string, object>)child)["Score"] != null)
                {
                    int childScore = System.Convert.ToInt32(((Dictionary<string, object>)child)["Score"]);
                    if (childScore < minScore)
                    {
                        minScore = childScore;
                        minVal = child;
                    }
                }
                if (((Dictionary<string, object>)child)["Id"] != null && ((Dictionary<string, object>)child)["Id"].ToString() == newPlayerId)
                {
                    Val = child;
                    break;
                }
            }
            if (Val != null)
            {
                leaderboard.Remove(Val);
            }
            else if(minScore > newScore)
            {
                update = false;
            }
            else
            {
                // Remove the previous Lowest Score User.
                leaderboard.Remove(minVal);
            }
        } 
        else
        {
            object Val = null;
            foreach (var child in leaderboard)
            {
                if (!(child is Dictionary<string, object>))
                {
                    continue;
                }
                if ((string)((Dictionary<string, object>)child)["Id"] == newPlayerId)
                {
                    Val = child;
                    break;
                }
            }
            if (Val != null)
            {
                leaderboard.Remove(Val);
            }
        }
        
        if(update)
        {
            // Now add the new score as a new entry to the list.
            Dictionary<string, object> newScoreMap = new Dictionary<string, object>();
            newScoreMap["Id"] = newPlayerId;
            newScoreMap["Name"] = newPlayerName;
            newScoreMap["Score"] = newScore;
            leaderboard.Add(newScoreMap);
            mutableData.Value = leaderboard;
        }
        print("End");
        return TransactionResult.Success(mutableData);
    }

    /// <summary>
    /// Start Checking for All Time Scores.
    /// </summary>
    public void ShowAllTimeLeaderBoard()
    {
        // The board is read through a transaction, so the handler gets the list as MutableData;
        // getAllTimeStep becomes 1 only after that handler has committed.
        DatabaseReference dR = FirebaseDatabase.DefaultInstance.GetReference("AllTime/Leaderboard");
        dR.OrderByChild("*/Score");

        getAllTimeStep = 0;
        dR.RunTransaction(ShowAllTimeBoard)
        .ContinueWith(task => {
            if (task.Exception != null)
            {
                print("error " + task.Exception);
                getAllTimeStep = -1;
                // Handle the error...
            }
            else if (task.IsCompleted)
            {
                print("success");
                getAllTimeStep = 1;
            }
        });
    }

    /// <summary>
    /// Process All Time Scores Transaction.
    /// </summary>
    /// <param name="mutableData"></param>
    /// <returns></returns>
    TransactionResult ShowAllTimeBoard(MutableData mutableData)
    {
        // Rebuilt from scratch on each handler run, so after completion it holds the last run's
        // result. It stays empty when the node holds no list.
        allTimeScoreDatalist = new List<ScoreData>();
        // No leaderboard data, Ignore this.
        var leaderboard = mutableData.Value as List<object>;
        if (leaderboard != null)
        {
            // Sorting descending first makes list order equal rank order. For example, scores 30,
            // 80 and 50 become 80, 50 and 30, with ranks 1, 2 and 3. Equal scores get consecutive,
            // distinct ranks in whatever order the sort leaves them.
            SortList(leaderboard);
            int currentRank = 1;
            foreach (var leaderBoardObject in leaderboard)
            {

                // Each element is cast straight to a dictionary. A missing key falls back to score
                // 0 or an empty name or id.
                Dictionary<string, object> scores = (Dictionary<string, object>)leaderBoardObject;

                int score = 0;
                string name = "";
                string id = "";

                if (scores.ContainsKey("Score"))
                {
                    score = int.Parse(scores["Score"].ToString());
                }
                if (scores.ContainsKey("Name"))
                {
                    name = scores["Name"].ToString();
                }
                if (scores.ContainsKey("Id"))
                {
                    id = scores["Id"].ToString();
                }
                // Only the entry matching the logged-in id sets the rank on UserData; a player who
                // is not on the board keeps the previous rank.
                if (id == UserManager.instance.Get_Data().Get_UserId())
                {
                    UserManager.instance.Get_Data().Set_AllTimeRank(currentRank);
                }
                ScoreData scoreData = new ScoreData(currentRank++, score, name);
                allTimeScoreDatalist.Add(scoreData);
            }
        }
        // Writing the sorted list back leaves the stored leaderboard in descending order after
        // every read.
        mutableData.Value = leaderboard;
        return TransactionResult.Success(mutableData);
    }

    public List<ScoreData> GetAllTimeScoreData()
    {
        return allTimeScoreDatalist;
    }

    /// <summary>
    /// Shared by the all-time user read, the leaderboard update and the leaderboard read, so it
    /// describes whichever of these was started last.
    /// </summary>
    public int GetAllTimeStep()
    {
        return getAllTimeStep;
    }

    /// <summary>
    /// Start Checking for Weekly Scores.
    /// </summary>
    public void ShowWeeklyLeaderBoard()
    {
        // Weekly counterpart of ShowAllTimeLeaderBoard; its callback sets getWeeklyStep without
        // printing.
        DatabaseReference dR = FirebaseDatabase.DefaultInstance.GetReference("Weekly/Leaderboard");
        dR.OrderByChild("*/Score");
        getWeeklyStep = 0;
        dR.RunTransaction(ShowWeeklyBoard)
        .ContinueWith(task => {
            if (task.Exception != null)
            {
                getWeeklyStep = -1;
                // Handle the error...
            }
            else if (task.IsCompleted)
            {
                getWeeklyStep = 1;
            }
        });
    }

    /// <summary>
    /// Process Weekly Scores Transaction.
    /// </summary>
    /// <param name="mutableData"></param>
    /// <returns></returns>
    TransactionResult ShowWeeklyBoard(MutableData mutableData)
    {
        // Same rebuild as ShowAllTimeBoard, filling weeklyScoreDataList from Weekly/Leaderboard.
        weeklyScoreDataList = new List<ScoreData>();
        // No leaderboard data, Ignore this.
        var leaderboard = mutableData.Value as List<object>;
        if (leaderboard != null)
        {
            SortList(leaderboard);
            int currentRank = 1;
            foreach (var leaderBoardObject in leaderboard)
            {

                Dictionary<string, object> scores = (Dictionary<string, object>)leaderBoardObject;

                int score = 0;
                string name = "";
                string id = "";

                if (scores.ContainsKey("Score"))
                {
                    score = int.Parse(scores["Score"].ToString());
                }
                if (scores.ContainsKey("Name"))
                {
                    name = scores["Name"].ToString();
                }
                if (scores.ContainsKey("Id"))
                {
                    id = scores["Id"].ToString();
                }
                // Sets the weekly rank for the logged-in player only when the player appears on
                // the weekly board.
                if(id == UserManager.instance.Get_Data().Get_UserId())
                {
                    UserManager.instance.Get_Data().Set_WeeklyRank(currentRank);
                }
                ScoreData scoreData = new ScoreData(currentRank++, score, name);
                weeklyScoreDataList.Add(scoreData);
            }
        }
        mutableData.Value = leaderboard;
        return TransactionResult.Success(mutableData);
    }

    public List<ScoreData> GetWeeklyScoreData()
    {
        return weeklyScoreDataList;
    }
    public int GetWeeklyStep()
    {
        return getWeeklyStep;
    }

    // Comparing Value from Firebase's Database.
    void SortList(List<object> currentList)
    {
        // Comparing y to x gives descending order; every element must be a dictionary whose Score
        // parses as an int, or the sort throws.
        currentList.Sort((x, y) =>
        {
            Dictionary<string, object> playerX = (Dictionary<string, object>)x;
            Dictionary<string, object> playerY = (Dictionary<string, object>)y;
            int xValue = int.Parse(playerX["Score"].ToString());
            int yValue = int.Parse(playerY["Score"].ToString());
            return yValue.CompareTo(xValue);
        });
    }

}
