using UnityEngine;

/// <summary>
/// Represents User's Name, User's WeeklyScore, User's AllTimeScore
/// </summary>
public class UserData
{
    private string userId;
    private string userName;
    private int weeklyScore;
    private int allTimeScore;

    private int weeklyRank;
    private int allTimeRank;

    /// <summary>
    /// Get userId of user.
    /// </summary>
    /// <returns> A String represent value </returns>
    public string Get_UserId()
    {
        return userId;
    }

    /// <summary>
    /// Get userName of user.
    /// </summary>
    /// <returns> A String represent value </returns>
    public string Get_UserName()
    {
        return userName;
    }

    /// <summary>
    /// Get Weekly Score from the User
    /// </summary>
    /// <returns> A int represent value </returns>
    public int Get_WeeklyScore()
    {
        return weeklyScore;
    }

    /// <summary>
    /// Get User's All Time Score
    /// </summary>
    /// <returns> A int represent value </returns>
    public int Get_AllTimeScore()
    {
        return allTimeScore;
    }

    /// <summary>
    /// Get User's Weekly Rank
    /// </summary>
    /// <returns> A int represent value </returns>
    public int Get_WeeklyRank()
    {
        return weeklyRank;
    }

    /// <summary>
    /// Get User's All Time Rank
    /// </summary>
    /// <returns> A int represent value </returns>
    public int Get_AllTimeRank()
    {
        return allTimeRank;
    }
    
    /// <summary>
    /// Set the User's Id
    /// </summary>
    /// <param name="value"> the new value for user's id</param>
    public void Set_UserId(string value)
    {
        userId = value;
    }

    /// <summary>
    /// Set the User's Name
    /// </summary>
    /// <param name="value"> the new value for user's name</param>
    public void Set_UserName(string value)
    {
        userName = value;
    }

    /// <summary>
    /// Set the User's Weekly Score - Will be accepted only if higher than the current weekly score.
    /// </summary>
    /// <param name="value"> the new value for user's weekly score</param>
    /// <returns> false if fail </returns>
    public bool Set_WeeklyScore(int value)
    {
        if(value > weeklyScore)
        {
            weeklyScore = value;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Set the User's All Time Score - Will be accepted only if higher than the current All Time score.
    /// </summary>
    /// <param name="value"> the new value for user's All Time score</param>
    /// <returns> false if fail </returns>
    public bool Sett_AllTimeScore(int value)
    {
        if (value > allTimeScore)
        {
            allTimeScore = value;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Set the User's Weekly Rank
    /// </summary>
    /// <param name="value"> the new value for user's weekly rank</param>
    public void Set_WeeklyRank(int value)
    {
        weeklyRank = value;
    }

    /// <summary>
    /// Set the User's All Time Rank
    /// </summary>
    /// <param name="value"> the new value for user's all time rank</param>
    public void Set_AllTimeRank(int value)
    {
        allTimeRank = value;
    }

    /// <summary>
    /// Please Do not use this function
    /// Get All User Data as String
    /// </summary>
    /// <returns> A String represent All Information in this class </returns>
    public string GetData()
    {
        return "ID = " + userId + "\tName = " + userName + "\tAll Time Score = " + allTimeScore + "\tWeekly Score = " + weeklyScore;
    }
}
