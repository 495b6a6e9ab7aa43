/*
 * Holds the game's tuning values as static fields read from anywhere, plus the MovingStyle enum,
 * where each base style has left and right variants chosen by GameUtility. The fields are static
 * but not readonly, so code can change them at runtime for every reader.
 */
using UnityEngine;

public class GameConstant
{
    public enum MovingStyle
    {
        normal, normal_left, normal_right
        , swing, swing_left, swing_right
        , pattern1, pattern1_left, pattern1_right
    }

    public GameConstant() { }

    //######################################################################
    public static int CHARACTER_HP = 3;

    //krasue
    public static int KRASURE_GREEN_HP = 1;
    public static int KRASURE_RED_HP = 2;

    public static float KRASURE_BOSS_DURATION = 5f;

    /// <summary>
    /// One entry per wave for indices 0 to 4; KRASUE_SPEEDPERWAVE has the same five entries, so
    /// both arrays accept the same wave index.
    /// </summary>
    public static int[] KRASUERED_AMOUNTPERWAVE = { 0, 10, 15, 20, 5 };

    public static float[] KRASUE_SPEEDPERWAVE = { 1.125f, 1.25f, 1.35f, 1.55f, 1f };


    //Damege
    public static int ATTACK_HEART_DMG = 2;
    public static int ATTACK_BODY_DMG = 1;

    //Krasure SpawnPoint
    public static Vector3 SPAWNPOINT_CENTER = new Vector3(0, -3, -0.2f);

    //Krasue SpawnPoint
    public static int SPAWNPOINT_AMOUNT = 19;

    public static float SPAWNPOINT_RADIUS = 30;

    public static int SPAWNPOINTPATTERN1_AMOUNT = 2;

    //Quick Time
    public static float QUICKTIME_DURATION = 0.4f;

    /// <summary>
    /// The 3, 5, 7 and 10 hit bonuses grow with the hit count in the order they are listed.
    /// </summary>
    public static int QUICKTIME_BONUS_3HIT = 5;

    public static int QUICKTIME_BONUS_5HIT = 10;

    public static int QUICKTIME_BONUS_7HIT = 20;

    public static int QUICKTIME_BONUS_10HIT = 50;

    // Combo Score
    public static int COMBO_STEP1_AMOUNT = 10;

    public static int COMBO_STEP2_AMOUNT = 20;

    public static int COMBO_STEP3_AMOUNT = 30;

    public static int COMBO_STEP1_BONUS = 2;

    public static int COMBO_STEP2_BONUS = 3;

    public static int COMBO_STEP3_BONUS = 4;


    //    Immortal Time
    public static float IMMORTAL_DURATION = 2f;

    //Dust Effect
    public static int DUST_MAXAMOUNT = 20;

    //effct
    public static float DUST_EFFECT_TIMESCALE = 0.3f;
    public static float CUTTRAIL_TIME = 0.2f;

    //Leaderboard
    public static int LEADERBOARD_ALLTIMEAMOUNT = 100;

    public static int LEADERBOARD_WEEKLYAMOUNT = 100;

}
