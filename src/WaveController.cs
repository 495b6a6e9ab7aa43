/*
 * Builds the spawn script for five stages, each an ordered list of WaveData rows, and hands the
 * whole array out on request. Get_WaveDataList fills the array lazily on its first call and
 * afterwards returns the same array object, so every caller shares, and can alter, the same lists.
 * Each row is built by CreateWaveData, which passes its ten arguments unchanged to the WaveData
 * constructor. WaveData then derives the spawn point mask and, for circle rows, the monster count.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaveController : MonoBehaviour
{
    /// <summary>
    /// Indices 0 to 4 hold the sewer, factory, cliff, secret and boss waves, in that order. The
    /// field is null until the first Get_WaveDataList call.
    /// </summary>
    private List<WaveData>[] waveList;

    // Start is called before the first frame update
    void Start()
    {
    }

    public List<WaveData>[] Get_WaveDataList()
    {
        // Start fills nothing, so this first call is where the array comes into being.
        if (waveList == null)
        {
            SetWaveData();
        }
        return waveList;
    }

    private void SetWaveData()
    {
        // The size 5 must match the five assignments at the end of this method, or an unassigned
        // slot stays null.
        waveList = new List<WaveData>[5];

        // Sewer waves, thirteen rows.
        List<WaveData> sewerWave = new List<WaveData>();
        // The argument order is: wave style, monster amount, spawn point type, spawn point min and
        // max, spawn duration min and max, monster type, moving style, spawn delay. For fixLeft
        // with amount 3, WaveData marks the last point and every third one below it, three in all.
        // The min and max zeros are not read for that type.
        sewerWave.Add(CreateWaveData(WaveData.WaveStyle.random, 3, WaveData.SpawnPointType.fixLeft, 0, 0, 4f, 4f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.normal, 0.0f));
        // fixRight with amount 3 marks points 0, 3 and 6.
        sewerWave.Add(CreateWaveData(WaveData.WaveStyle.random, 3, WaveData.SpawnPointType.fixRight, 0, 0, 0f, 0f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.normal, 0.0f));
        // For up, the mask covers the middle half of the points; with a 20-entry list that is
        // indices 5 to 14.
        sewerWave.Add(CreateWaveData(WaveData.WaveStyle.random, 3, WaveData.SpawnPointType.up, 0, 0, 0f, 0f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.normal, 0.0f));
        // For random rows the mask marks min up to max minus one, so 3, 15 enables points 3 to 14,
        // and the next row's 0, 19 enables 0 to 18.
        sewerWave.Add(CreateWaveData(WaveData.WaveStyle.random, 3, WaveData.SpawnPointType.random, 3, 15, 0f, 3f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.swing, 0.0f));
        sewerWave.Add(CreateWaveData(WaveData.WaveStyle.random, 5, WaveData.SpawnPointType.random, 0, 19, 0f, 2f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.normal, 0.0f));
        // With min equal to max, the half-open range in WaveData enables no spawn point in the mask
        // of a fix wave, but GeneratorController picks fix points from min and max alone, so all
        // five spawn at point 14. The same applies to the 3, 3 and 1, 1 rows.
        sewerWave.Add(CreateWaveData(WaveData.WaveStyle.random, 5, WaveData.SpawnPointType.fix, 14, 14, 1f, 1f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.swing, 0.0f));
        sewerWave.Add(CreateWaveData(WaveData.WaveStyle.random, 5, WaveData.SpawnPointType.fix, 3, 3, 1f, 1f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.swing, 0.0f));
        sewerWave.Add(CreateWaveData(WaveData.WaveStyle.random, 3, WaveData.SpawnPointType.random, 0, 19, 1f, 1f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.normal, 0.0f));
        sewerWave.Add(CreateWaveData(WaveData.WaveStyle.random, 3, WaveData.SpawnPointType.random, 0, 19, 1f, 1f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.swing, 0.0f));
        // left marks the upper half of the points, from the last index down to length/2. The right
        // row that follows marks indices 0 to length/2 minus 1.
        sewerWave.Add(CreateWaveData(WaveData.WaveStyle.random, 4, WaveData.SpawnPointType.left, 0, 0, 1f, 3f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.normal, 0.0f));
        sewerWave.Add(CreateWaveData(WaveData.WaveStyle.random, 4, WaveData.SpawnPointType.right, 0, 0, 1f, 3f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.normal, 0.0f));
        // For circle1 the amount 4 is not kept. WaveData replaces it with the number of even-index
        // points, which is 10 with a 20-entry list.
        sewerWave.Add(CreateWaveData(WaveData.WaveStyle.random, 4, WaveData.SpawnPointType.circle1, 0, 0, 1f, 1f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.normal, 0.0f));
        // Min 0 and max 1 leave only point 0 in the mask.
        sewerWave.Add(CreateWaveData(WaveData.WaveStyle.random, 1, WaveData.SpawnPointType.random, 0, 1, 2f, 2f, WaveData.MonsterType.frog, GameConstant.MovingStyle.normal, 0.0f));

        // Factory waves, twelve rows.
        List<WaveData> factoryWave = new List<WaveData>();
        factoryWave.Add(CreateWaveData(WaveData.WaveStyle.random, 5, WaveData.SpawnPointType.random, 0, 19, 0f, 2f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.normal, 0.0f));
        factoryWave.Add(CreateWaveData(WaveData.WaveStyle.random, 3, WaveData.SpawnPointType.random, 0, 19, 0f, 2f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.normal, 0.0f));
        factoryWave.Add(CreateWaveData(WaveData.WaveStyle.random, 3, WaveData.SpawnPointType.fixLeft, 0, 0, 1f, 1f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.swing, 0.0f));
        factoryWave.Add(CreateWaveData(WaveData.WaveStyle.random, 3, WaveData.SpawnPointType.fixRight, 0, 0, 1f, 1f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.swing, 0.0f));
        factoryWave.Add(CreateWaveData(WaveData.WaveStyle.random, 5, WaveData.SpawnPointType.fix, 1, 1, 1f, 1f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.normal, 0.0f));
        factoryWave.Add(CreateWaveData(WaveData.WaveStyle.random, 1, WaveData.SpawnPointType.random, 0, 1, 2f, 2f, WaveData.MonsterType.frogAndKrasue, GameConstant.MovingStyle.normal, 0.0f));
        // The last argument, 2.0, is the spawn delay. Of the other rows in this list, only the
        // final pattern row passes a non-zero delay.
        factoryWave.Add(CreateWaveData(WaveData.WaveStyle.random, 6, WaveData.SpawnPointType.random, 0, 19, 1f, 4f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.normal, 2.0f));
        // Pattern rows get a mask sized SPAWNPOINTPATTERN1_AMOUNT with every entry set, whatever
        // min and max say. This row and the last one in the list differ only in min and max (0
        // versus 1) and in the spawn delay.
        factoryWave.Add(CreateWaveData(WaveData.WaveStyle.pattern, 5, WaveData.SpawnPointType.pattern1, 0, 0, 1f, 1f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.pattern1, 0.0f));
        factoryWave.Add(CreateWaveData(WaveData.WaveStyle.random, 4, WaveData.SpawnPointType.circle1, 0, 0, 1f, 1f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.normal, 0.0f));
        factoryWave.Add(CreateWaveData(WaveData.WaveStyle.random, 3, WaveData.SpawnPointType.fixLeft, 0, 0, 1f, 1f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.swing, 0.0f));
        factoryWave.Add(CreateWaveData(WaveData.WaveStyle.random, 3, WaveData.SpawnPointType.fixRight, 0, 0, 1f, 1f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.swing, 0.0f));
        factoryWave.Add(CreateWaveData(WaveData.WaveStyle.pattern, 5, WaveData.SpawnPointType.pattern1, 1, 1, 1f, 1f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.pattern1, 2.0f));


        // Cliff waves, twelve rows.
        List<WaveData> cliffWave = new List<WaveData>();
        cliffWave.Add(CreateWaveData(WaveData.WaveStyle.random, 4, WaveData.SpawnPointType.circle1, 0, 0, 1f, 1f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.swing, 0.0f));
        // 10, 19 marks points 10 to 18, and the next row's 0, 9 marks points 0 to 8, so the two
        // rows' masks do not overlap.
        cliffWave.Add(CreateWaveData(WaveData.WaveStyle.random, 5, WaveData.SpawnPointType.random, 10, 19, 1f, 1f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.swing, 0.0f));
        cliffWave.Add(CreateWaveData(WaveData.WaveStyle.random, 5, WaveData.SpawnPointType.random, 0, 9, 1f, 1f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.swing, 0.0f));
        cliffWave.Add(CreateWaveData(WaveData.WaveStyle.random, 3, WaveData.SpawnPointType.fixLeft, 0, 0, 4f, 4f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.swing, 0.0f));
        cliffWave.Add(CreateWaveData(WaveData.WaveStyle.random, 3, WaveData.SpawnPointType.fixRight, 0, 0, 0f, 0f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.swing, 0.0f));
        // 18, 19 leaves only point 18 in the mask.
        cliffWave.Add(CreateWaveData(WaveData.WaveStyle.random, 1, WaveData.SpawnPointType.random, 18, 19, 2f, 2f, WaveData.MonsterType.frogAndKrasue, GameConstant.MovingStyle.normal, 0.0f));
        // Two pattern rows with 0.7 durations. The second differs only by min and max of 1 and a
        // 2.0 delay.
        cliffWave.Add(CreateWaveData(WaveData.WaveStyle.pattern, 5, WaveData.SpawnPointType.pattern1, 0, 0, 0.7f, 0.7f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.pattern1, 0.0f));
        cliffWave.Add(CreateWaveData(WaveData.WaveStyle.pattern, 5, WaveData.SpawnPointType.pattern1, 1, 1, 0.7f, 0.7f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.pattern1, 2.0f));
        // circle2 marks the odd-index points, and its amount is likewise replaced by their count.
        cliffWave.Add(CreateWaveData(WaveData.WaveStyle.random, 4, WaveData.SpawnPointType.circle2, 0, 0, 1f, 1f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.normal, 0.0f));
        cliffWave.Add(CreateWaveData(WaveData.WaveStyle.random, 1, WaveData.SpawnPointType.random, 18, 19, 2f, 2f, WaveData.MonsterType.frogAndKrasue, GameConstant.MovingStyle.normal, 0.0f));
        // For this fix row, 16, 17 leaves only point 16 in the mask.
        cliffWave.Add(CreateWaveData(WaveData.WaveStyle.random, 6, WaveData.SpawnPointType.fix, 16, 17, 0.75f, 0.75f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.swing, 0.0f));
        // 2, 17 marks points 2 to 16 for ten monsters, with duration min 1 and max 6.
        cliffWave.Add(CreateWaveData(WaveData.WaveStyle.random, 10, WaveData.SpawnPointType.random, 2, 17, 1f, 6f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.normal, 0.0f));


        // Secret waves, fifteen rows.
        List<WaveData> secretWave = new List<WaveData>();
        // For the circle2, left, right and circle1 rows the 0, 19 arguments are stored but are not
        // read when the mask is built.
        secretWave.Add(CreateWaveData(WaveData.WaveStyle.random, 5, WaveData.SpawnPointType.circle2, 0, 19, 0f, 0f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.swing, 0.0f));
        secretWave.Add(CreateWaveData(WaveData.WaveStyle.random, 4, WaveData.SpawnPointType.left, 0, 19, 0f, 3f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.swing, 0.0f));
        secretWave.Add(CreateWaveData(WaveData.WaveStyle.random, 4, WaveData.SpawnPointType.right, 0, 19, 0f, 3f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.swing, 0.0f));
        secretWave.Add(CreateWaveData(WaveData.WaveStyle.random, 5, WaveData.SpawnPointType.circle1, 0, 19, 0f, 0f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.normal, 0.0f));
        secretWave.Add(CreateWaveData(WaveData.WaveStyle.random, 5, WaveData.SpawnPointType.circle2, 0, 19, 0f, 0f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.swing, 0.0f));
        secretWave.Add(CreateWaveData(WaveData.WaveStyle.random, 3, WaveData.SpawnPointType.fixLeft, 0, 0, 1f, 1f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.normal, 0.0f));
        secretWave.Add(CreateWaveData(WaveData.WaveStyle.random, 3, WaveData.SpawnPointType.fixRight, 0, 0, 1f, 1f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.normal, 0.0f));
        secretWave.Add(CreateWaveData(WaveData.WaveStyle.random, 1, WaveData.SpawnPointType.random, 0, 1, 2f, 2f, WaveData.MonsterType.frog, GameConstant.MovingStyle.normal, 0.0f));
        secretWave.Add(CreateWaveData(WaveData.WaveStyle.pattern, 5, WaveData.SpawnPointType.pattern1, 0, 0, 0.5f, 0.5f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.pattern1, 0.0f));
        secretWave.Add(CreateWaveData(WaveData.WaveStyle.pattern, 5, WaveData.SpawnPointType.pattern1, 1, 1, 0.5f, 0.5f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.pattern1, 2.0f));
        secretWave.Add(CreateWaveData(WaveData.WaveStyle.random, 10, WaveData.SpawnPointType.random, 2, 17, 1f, 5f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.swing, 0.0f));
        // Three fix rows with min and max pairs 16, 17, then 9, 10, then 3, 4. Each one's mask
        // keeps only its min point.
        secretWave.Add(CreateWaveData(WaveData.WaveStyle.random, 6, WaveData.SpawnPointType.fix, 16, 17, 0.8f, 0.8f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.swing, 0.0f));
        secretWave.Add(CreateWaveData(WaveData.WaveStyle.random, 6, WaveData.SpawnPointType.fix, 9, 10, 0.8f, 0.8f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.swing, 0.0f));
        secretWave.Add(CreateWaveData(WaveData.WaveStyle.random, 6, WaveData.SpawnPointType.fix, 3, 4, 0.8f, 0.8f, WaveData.MonsterType.krasueGreen, GameConstant.MovingStyle.swing, 0.0f));
        secretWave.Add(CreateWaveData(WaveData.WaveStyle.random, 5, WaveData.SpawnPointType.circle2, 0, 19, 0f, 0f, WaveData.MonsterType.krasueRed, GameConstant.MovingStyle.swing, 0.0f));


        List<WaveData> bossWave = new List<WaveData>();
        // The boss list has one row: one krasueBoss, with 9, 10 leaving only point 9 in the mask
        // and both durations at 0.
        bossWave.Add(CreateWaveData(WaveData.WaveStyle.random, 1, WaveData.SpawnPointType.random, 9, 10, 0f, 0f, WaveData.MonsterType.krasueBoss, GameConstant.MovingStyle.normal, 0.0f));


        // The order of these assignments fixes each stage's index in the array returned by
        // Get_WaveDataList.
        waveList[0] = sewerWave;
        waveList[1] = factoryWave;
        waveList[2] = cliffWave;
        waveList[3] = secretWave;
        waveList[4] = bossWave;
    }

    /// <summary>
    /// This is a pure pass-through whose parameter order matches the WaveData constructor one to
    /// one. Swapping two int or two float arguments still compiles but changes the wave.
    /// </summary>
    private WaveData CreateWaveData(WaveData.WaveStyle _waveStyle, int _monsterAmount, WaveData.SpawnPointType _spawnPointType, int _spawnPointNumberMin, int _spawnPointNumberMax, float _spawnDurationMin, float _spawnDurationMax, WaveData.MonsterType _monsterType, GameConstant.MovingStyle _movingStyle, float _spawnDelay)
    {
        return new WaveData(_waveStyle, _monsterAmount, _spawnPointType, _spawnPointNumberMin, _spawnPointNumberMax, _spawnDurationMin, _spawnDurationMax, _monsterType, _movingStyle, _spawnDelay);
    }
}
