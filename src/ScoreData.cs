/*
 * Carries one leaderboard row (rank, score and user name), each read and written through paired
 * Get_ and Set_ methods. GetData formats all three into one tab-separated line, in the order rank,
 * name, score.
 */
using UnityEngine;

public class ScoreData
{
    private int rank;
    private int score;
    private string userName;

    public ScoreData(int _rank, int _score, string _userName){
        rank = _rank;
        score = _score;
        userName = _userName;
    }

    public void Set_Rank(int value){
        rank = value;
    }
    public void Set_Score(int value){
        score = value;
    }
    public void Set_UserName(string value){
        userName = value;
    }
    public int Get_Rank(){
        return rank;
    }
    public int Get_Score(){
        return score;
    }
    public string Get_UserName(){
        return userName;
    }

    public string GetData(){
        return ("Rank = " + rank + "\tName = " + userName + "\tScore = " + score);
    }

}
