/*
 * Describes one spawn wave: style, monster type and count, spawn point min and max, spawn duration
 * min and max, moving style and spawn delay. All are fixed at construction and read through Get_
 * methods. The constructor also turns the spawn point type into spawnPointNumberList, an array
 * with 1 at each marked spawn point and 0 elsewhere. For circle types it also recounts
 * monsterAmount from that mask.
 */
using UnityEngine;

public class WaveData
{
    public WaveData(WaveStyle _waveStyle, int _monsterAmount, SpawnPointType _spawnPointType, int _spawnPointNumberMin, int _spawnPointNumberMax, float _spawnDurationMin, float _spawnDurationMax, MonsterType _monsterType, GameConstant.MovingStyle _movingStyle, float _spawnDelay)
    {
        waveStyle = _waveStyle;
        monsterAmount = _monsterAmount;
        spawnPointType = _spawnPointType;
        spawnPointNumberMin = _spawnPointNumberMin;
        spawnPointNumberMax = _spawnPointNumberMax;
        // This must run after spawnPointType, monsterAmount, min and max are set, because it reads
        // all four. It must also run before monsterAmount is read, because it may overwrite that
        // value.
        Set_SpawnPointNumberList();
        spawnDurationMin = _spawnDurationMin;
        spawnDurationMax = _spawnDurationMax;
        monsterType = _monsterType;
        movingStyle = _movingStyle;
        spawnDelay = _spawnDelay;
    }


    private WaveStyle waveStyle;
    private MonsterType monsterType;
    private SpawnPointType spawnPointType;
    
    private GameConstant.MovingStyle movingStyle;
    private int[] spawnPointNumberList;
    private int monsterAmount;
    private int spawnPointNumberMin;
    private int spawnPointNumberMax;
    private float spawnDurationMin;
    private float spawnDurationMax;
    private float spawnDelay;

    public enum WaveStyle {random, pattern};
    public enum MonsterType {krasueGreen, krasueRed, krasueBoss, frog, frogAndKrasue, random};
    public enum SpawnPointType {random, right, up, left, circle1, circle2, fixRight, fixLeft, pattern1, fix};




    public WaveStyle Get_WaveStyle(){
        return waveStyle;
    }

    public int Get_MonsterAmount(){
        return monsterAmount;
    }
    public SpawnPointType Get_SpawnPointType(){
        return spawnPointType;
    }

    /// <summary>
    /// Returns the array itself, not a copy, so a caller's changes alter this wave's mask.
    /// </summary>
    public int[] Get_SpawnPointNumberList(){
        return spawnPointNumberList;
    }
    public int Get_SpawnPointNumberMin(){
        return spawnPointNumberMin;
    }
    public int Get_SpawnPointNumberMax(){
        return spawnPointNumberMax;
    }

    public float Get_SpawnDurationMin(){
        return spawnDurationMin;
    }
    public float Get_SpawnDurationMax(){
        return spawnDurationMax;
    }
    public MonsterType Get_MonsterType(){
        return monsterType;
    }
    public GameConstant.MovingStyle Get_MovingStyle(){
        return movingStyle;
    }

    public float Get_SpawnDelay(){
        return spawnDelay;
    }

    private void Set_SpawnPointNumberList(){
        spawnPointNumberList = new int[GameConstant.SPAWNPOINT_AMOUNT];

        if(spawnPointType == SpawnPointType.random || spawnPointType == SpawnPointType.fix){
            // The range is half-open: min 10, max 19 marks indices 10 to 18, and max itself is
            // never marked.
            for(int i = spawnPointNumberMin; i < spawnPointNumberMax; i++){
                spawnPointNumberList[i] = 1;
            }
        }
        else if(spawnPointType == SpawnPointType.right){
            // Marks the lower half: with 20 entries, indices 0 to 9. Integer division gives the
            // middle point of an odd length to left.
            for(int i = 0; i <spawnPointNumberList.Length/2; i++){
                spawnPointNumberList[i] = 1;
            }
        }
        else if(spawnPointType == SpawnPointType.up){
            // Both bounds are floored to give the middle half: 20 entries give 5 up to 14, and 10
            // entries give 2 up to 6.
            for(int i = Mathf.FloorToInt(spawnPointNumberList.Length * 0.25f); i < Mathf.FloorToInt(spawnPointNumberList.Length * 0.75f); i++){
                spawnPointNumberList[i] = 1;
            }
        }
        else if(spawnPointType == SpawnPointType.left){
            // Marks the upper half, counting down to length/2 inclusive, so together with right
            // every point is covered exactly once.
            for(int i = spawnPointNumberList.Length - 1; i >= spawnPointNumberList.Length/2; i--){
                spawnPointNumberList[i] = 1;
            }
        }
        else if(spawnPointType == SpawnPointType.circle1){
            // The passed amount is discarded: one monster per even index, so 20 entries give 10.
            monsterAmount = 0;
            for(int i = 0; i < spawnPointNumberList.Length; i=i+2){
                spawnPointNumberList[i] = 1;
                monsterAmount ++;
            }
        }
        else if(spawnPointType == SpawnPointType.circle2){
            monsterAmount = 0 ;
            // Marks the odd indices: 20 entries give 10, and a length of 21 also gives 10.
            for(int i = 1; i < spawnPointNumberList.Length; i=i+2){
                spawnPointNumberList[i] = 1;
                monsterAmount ++;
            }
        }
        else if(spawnPointType == SpawnPointType.fixRight){
            spawnPointNumberList = new int[GameConstant.SPAWNPOINT_AMOUNT];
            int count = 0;
            // The loop stops by count, not by index: amount 3 marks 0, 3 and 6. The amount must
            // stay within one point per three entries, for example 7 for 20 entries.
            for(int i = 0; count < monsterAmount ; i = i+3){
                spawnPointNumberList[i] = 1;
                count ++;
            }
        }
        else if(spawnPointType == SpawnPointType.fixLeft){
            int count = 0;
            // Mirrors fixRight from the top: with 20 entries, amount 3 marks 19, 16 and 13.
            for(int i = GameConstant.SPAWNPOINT_AMOUNT-1; count < monsterAmount ; i = i-3){
                spawnPointNumberList[i] = 1;
                count ++;
            }
        }
        else if(spawnPointType == SpawnPointType.pattern1){
            // Pattern waves use one entry per pattern spawn point, not SPAWNPOINT_AMOUNT.
            spawnPointNumberList = new int[GameConstant.SPAWNPOINTPATTERN1_AMOUNT];
            // Every pattern point is marked, and min and max are not read.
            for(int i = 0; i < spawnPointNumberList.Length ; i++){
                spawnPointNumberList[i] = 1;
            }
        }


    }
    
}
