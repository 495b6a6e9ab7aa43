/*
 * Turns a base moving style into its left or right variant, based on where a spawn point falls in
 * the range of spawn points.
 */
using UnityEngine;

public class GameUtility : MonoBehaviour
{
    public static GameConstant.MovingStyle ChooseSideForMovingStyle(GameConstant.MovingStyle _movingStyle, int spawnPointNumber, int maxSpawnPointNumber)
    {
        // Float division keeps odd counts exact: with 19 points the split is 9.5, so points 10 to
        // 18 are left and 0 to 9 are right.
        var leftside = spawnPointNumber >= (maxSpawnPointNumber / 2f);

        // Any input that is already a sided variant falls through to this default and comes back
        // as normal.
        var movingStyle = GameConstant.MovingStyle.normal;
        if (_movingStyle == GameConstant.MovingStyle.normal)
        {
            if (leftside) movingStyle = GameConstant.MovingStyle.normal_left;
            else movingStyle = GameConstant.MovingStyle.normal_right;

        }
        else if (_movingStyle == GameConstant.MovingStyle.swing)
        {
            if (leftside) movingStyle = GameConstant.MovingStyle.swing_left;
            else movingStyle = GameConstant.MovingStyle.swing_right;
        }
        else if (_movingStyle == GameConstant.MovingStyle.pattern1)
        {
            if (leftside) movingStyle = GameConstant.MovingStyle.pattern1_left;
            else movingStyle = GameConstant.MovingStyle.pattern1_right;
        }

        return movingStyle;
    }
}
