/*
 * Fills one leaderboard row's UI from a ScoreData. Initialized stores the data, writes rank, user
 * name and score into their Text fields, and sets the row's tab image to the given sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreSlotController : MonoBehaviour
{
    [SerializeField] private Text textRank;
    [SerializeField] private Text textUserName;
    [SerializeField] private Text textScore;
    [SerializeField] private Image imageTabName;
    private ScoreData data;

    public void Initialized(ScoreData _data, Sprite tabNameSprite)
    {
        data = _data;
        ShowRank();
        ShowUserName();
        ShowScore();
        SetTabNameSprite(tabNameSprite);
    }

    private void ShowRank()
    {
        // A rank of 0 shows a dash instead of the prefixed rank number.
        if (data.Get_Rank() == 0)
        {
            textRank.text = "-";
        }
        else
        {
            textRank.text = "อันดับ " + data.Get_Rank().ToString();
        }

    }

    private void ShowUserName()
    {
        textUserName.text = data.Get_UserName();
    }

    private void ShowScore()
    {
        textScore.text = data.Get_Score().ToString();
    }

    private void SetTabNameSprite(Sprite tabNameSprite)
    {
        imageTabName.sprite = tabNameSprite;
    }
}
