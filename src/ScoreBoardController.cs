/*
 * Shows a weekly and an all-time leaderboard as a list of row objects. Whenever isGetData is false
 * (on first open, or after ClosePanel), ShowScoreBoard fetches both boards through UserManager and
 * builds the player's own rows from its user data. It then hands everything to SetAllScore, which
 * shows the weekly board. Rows come from a SimpleObjectPool and are kept in scoreSlotList, which
 * is reused across redraws, so only the surplus goes back to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class ScoreBoardController : MonoBehaviour
{
    [SerializeField] private Transform contentPanel;
    [SerializeField] private SimpleObjectPool objectPool;
    [SerializeField] private ScoreSlotController myScoreSlot;
    [SerializeField] private Button weeklyButton;
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private SpriteAtlas scoreAtlas;
    
    private List<ScoreSlotController> scoreSlotList;

    private List<ScoreData> weeklyScoreList;
    private List<ScoreData> allTimeScoreList;
    private ScoreData myWeeklyScore;
    private ScoreData myAllTimeScore;
    private int currentScoreSlotListIndex;
    private bool isInitialized;
    private bool isGetData;


    void Start()
    {

    }

    public void PlayButtonAudio(){
        AudioController.PlayClickButtonAudio();
    }

    public void ClosePanel(){
        isGetData = false;
        gameObject.SetActive(false);
    }

    public void ShowScoreBoard(){
        gameObject.SetActive(true);
        // The canvas stays transparent until ShowScoreOnBoard has filled the rows and sets alpha
        // back to 1.
        canvasGroup.alpha = 0;
        weeklyButton.Select();
        // The data is already fetched, so this replays the weekly button's click handlers instead
        // of loading from the server again.
        if(isGetData){
            weeklyButton.onClick.Invoke();
            return;
        }
        
        isGetData = true;
        // scoreSlotList must exist before any ShowScoreOnBoard call, and it is only created here.
        if(!isInitialized){
            Initialized();
        }
        StartCoroutine(LoadDataFromServer());
        
    }

    public void SetAllScore(List<ScoreData> _weeklyScore, ScoreData _myWeeklyScore, List<ScoreData> _allTimeScore,  ScoreData _myAllTimeScore){
        weeklyScoreList = _weeklyScore;
        allTimeScoreList = _allTimeScore;
        myWeeklyScore = _myWeeklyScore;
        myAllTimeScore = _myAllTimeScore;

        ShowWeeklyScore();
    }

    public void ShowWeeklyScore(){
        myScoreSlot.Initialized(myWeeklyScore, GetTabNameSprite(0));
        ShowScoreOnBoard(weeklyScoreList);
    }

    public void ShowAllTimeScore(){
        myScoreSlot.Initialized(myAllTimeScore, GetTabNameSprite(0));
        ShowScoreOnBoard(allTimeScoreList);
    }

    private void ShowScoreOnBoard(List<ScoreData> showScoreList){
        currentScoreSlotListIndex = 0;
        
        // AddScoreSlotToBoard advances currentScoreSlotListIndex, so after this loop it equals
        // showScoreList.Count.
        for(int i = 0; i < showScoreList.Count; i++){
            AddScoreSlotToBoard().Initialized(showScoreList[i], GetTabNameSprite(i));
        }

        // There is no increment because each Remove shifts the next surplus slot into index i.
        // Example: 7 slots from the last draw and 4 new rows leave i at 4, and three passes return
        // the old slots 4 to 6 to the pool.
        for(int i = currentScoreSlotListIndex; i < scoreSlotList.Count; ){
            objectPool.ReturnObject(scoreSlotList[i].gameObject);
            scoreSlotList.Remove(scoreSlotList[i]);
        }

        canvasGroup.alpha = 1;
    }

    private ScoreSlotController AddScoreSlotToBoard(){
        ScoreSlotController scoreSlotController;

        // An existing slot at the cursor is reused when one is left. Otherwise one is taken from
        // the pool, parented under contentPanel, and given a reset scale and position.
        if(currentScoreSlotListIndex < scoreSlotList.Count){
            scoreSlotController = scoreSlotList[currentScoreSlotListIndex];
            currentScoreSlotListIndex++;
        }
        else{
            scoreSlotController = objectPool.GetObject().GetComponent<ScoreSlotController>();
            scoreSlotController.transform.SetParent(contentPanel);
            scoreSlotController.transform.localScale = Vector3.one;
            scoreSlotController.transform.localPosition = Vector3.zero;
            scoreSlotList.Add(scoreSlotController);
            currentScoreSlotListIndex++;
        }

        return scoreSlotController;
    }

    private void Initialized(){
        isInitialized = true;
        scoreSlotList = new List<ScoreSlotController>();
    }

    private IEnumerator LoadDataFromServer(){

        // The two requests run one after the other, and each list is read only after its coroutine
        // has finished.
        yield return StartCoroutine(UserManager.instance.GetAllTimeLeaderBoard());
        List<ScoreData> tempAllTimeScore = UserManager.instance.GetAllTimeScoreData();

        yield return StartCoroutine(UserManager.instance.GetWeeklyLeaderBoard());
        List<ScoreData> tempWeeklyScore = UserManager.instance.GetWeeklyScoreData();

        UserData myUserData = UserManager.instance.Get_Data();
        ScoreData thisAllTimeScore = new ScoreData(myUserData.Get_AllTimeRank(), myUserData.Get_AllTimeScore(), myUserData.Get_UserName());
        ScoreData thisWeeklyScore = new ScoreData(myUserData.Get_WeeklyRank(), myUserData.Get_WeeklyScore(), myUserData.Get_UserName());
        
        SetAllScore(tempWeeklyScore, thisWeeklyScore, tempAllTimeScore, thisAllTimeScore);
    }

    private Sprite GetTabNameSprite(int number){
        // Even indices get NameA01 and odd ones NameB01, so rows alternate between two sprites.
        // The player's own slot always passes 0.
        if(number%2 == 0) return scoreAtlas.GetSprite("NameA01");
        else return scoreAtlas.GetSprite("NameB01");
    }




}
