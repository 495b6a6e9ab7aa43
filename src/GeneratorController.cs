/*
 * Builds the regular and pattern spawn points at Start, then runs the game's waves as nested
 * coroutines. StartGame launches CreateAllWave, which walks each round from the WaveController,
 * runs that round's WaveData entries one after another through CreateWave, and then waits for
 * GameManager.EndWave. CreateWave picks spawn points through ChooseSpawnPoint and launches
 * SpawnMonster coroutines. It finishes only after every scheduled spawn has fired, the
 * live-monster count has fallen to 0, and the entry's delay has passed. The fields hold the
 * current round's and entry's progress plus the coroutine handles that EndGame stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameConstant;

public class GeneratorController : MonoBehaviour {
    [SerializeField] private SpawnPointController spawnPointPrototype = null;
	[SerializeField] private SpawnPointPattern1Controller spawnPointPattern1Prototype = null;
    [SerializeField] private WaveController waveController = null;
    [SerializeField] private Transform spawnPointParent = null;

    private List<SpawnPointController> spawnPointList = null;
	private List<SpawnPointController> spawnPointPattern1List = null;
    private IEnumerator createAllWave = null;
    private IEnumerator createWave = null;
    private IEnumerator spawnMonster = null;
    /// <summary>
    /// A 1 marks a spawn point already used in the current entry; a fresh array is made for each
    /// entry.
    /// </summary>
    private int[] usedSpawnPoint = null;
    /// <summary>
    /// Spawns scheduled but not yet fired in the current entry; CreateWave waits for this to return
    /// to 0.
    /// </summary>
    private int spawnAmount;
    /// <summary>
    /// Monsters and red krasue still to come in the current round; ChooseMonsterType consumes both.
    /// </summary>
    private int monsterAmountPerWave;
    private int specialAmountPerWave;

    void Start() {
        spawnPointList = new List<SpawnPointController>();
		spawnPointPattern1List = new List<SpawnPointController>();
        for (int i = 0; i < SPAWNPOINT_AMOUNT; i++) {
            SpawnPointController item = Instantiate(spawnPointPrototype);
            item.transform.parent = spawnPointParent;
            item.Initialized(i);
            spawnPointList.Add(item);
        }

		for (int i = 0; i < SPAWNPOINTPATTERN1_AMOUNT; i++) {
            SpawnPointPattern1Controller item = Instantiate(spawnPointPattern1Prototype);
            item.transform.parent = spawnPointParent;
            item.Initialized(i);
            spawnPointPattern1List.Add(item);
        }        
    }

    public void StartGame() {
        createAllWave = CreateAllWave();
        StartCoroutine(createAllWave);
    }

    public void EndGame() {
        if (spawnMonster != null) {
            StopCoroutine(spawnMonster);
        }

        if (createWave != null) {
            StopCoroutine(createWave);
        }

        if (createAllWave != null) {
            StopCoroutine(createAllWave);
        }

        // Concurrent spawns of a random wave share the spawnMonster field, so only the last one
        // is stopped above.
        StopAllCoroutines();
    }

    private IEnumerator CreateAllWave() {
        List<WaveData>[] waveData = waveController.Get_WaveDataList();
        for (int waveRound = 0; waveRound < waveData.Length; waveRound++) {
            monsterAmountPerWave = SumMonsterAmountPerWave(waveData[waveRound]);
            // waveRound is 0-based here, while EndWave below gets the 1-based round number.
            specialAmountPerWave = KRASUERED_AMOUNTPERWAVE[waveRound];
            for (int waveIndex = 0; waveIndex < waveData[waveRound].Count; waveIndex++) {
                createWave = CreateWave(waveData[waveRound][waveIndex]);
                // Yielding on the started coroutine makes the entries run strictly in sequence.
                yield return StartCoroutine(createWave);
            }
            yield return StartCoroutine(GameManager.instance.EndWave(waveRound + 1));
        }
    }

    private IEnumerator CreateWave(WaveData wave) {
        WaveData.WaveStyle waveStyle = wave.Get_WaveStyle();
        WaveData.SpawnPointType spawnPointType = wave.Get_SpawnPointType();
        MovingStyle movingStyle = wave.Get_MovingStyle();
        int[] canUseSpawnPoint = wave.Get_SpawnPointNumberList();
        int monsterAmount = wave.Get_MonsterAmount();
        int currentSpawnPointIndex = 0;
        spawnAmount = 0;
        if (waveStyle == WaveData.WaveStyle.random) {
            usedSpawnPoint = new int[SPAWNPOINT_AMOUNT];
            for (int i = 0; i < monsterAmount; i++) {
                int spawnPoint = ChooseSpawnPoint(spawnPointType, wave.Get_SpawnPointNumberMin(), wave.Get_SpawnPointNumberMax(), ref currentSpawnPointIndex, ref canUseSpawnPoint);
                float spawnDuration = RandomSpawnDuration(wave.Get_SpawnDurationMin(), wave.Get_SpawnDurationMax());
                WaveData.MonsterType monsterType = wave.Get_MonsterType();
                // Sequential spawn types return canUseSpawnPoint.Length once their list is used
                // up, so surplus monsters are skipped and not counted; for example, a 4-entry list
                // with 6 monsters spawns at most 4.
                if (spawnPoint < canUseSpawnPoint.Length) {
                    spawnAmount++;
                    // Non-fix types fire concurrently, each after its own random delay, so
                    // spawnMonster holds only the latest one. The fix type waits for each spawn
                    // before choosing the next.
                    if (spawnPointType != WaveData.SpawnPointType.fix) {
                        spawnMonster = SpawnMonster(spawnPoint, spawnDuration, monsterType, movingStyle);
                        StartCoroutine(spawnMonster);
                    }
                    else {
                        spawnMonster = SpawnMonster(spawnPoint, spawnDuration, monsterType, movingStyle);
                        yield return StartCoroutine(spawnMonster);
                    }
                }
            }
        }
        else if (waveStyle == WaveData.WaveStyle.pattern) {
            // Pattern entries index the pattern spawn points and spawn one after another.
            usedSpawnPoint = new int[SPAWNPOINTPATTERN1_AMOUNT];
            for (int i = 0; i < monsterAmount; i++) {
                int spawnPoint = ChooseSpawnPoint(spawnPointType, wave.Get_SpawnPointNumberMin(), wave.Get_SpawnPointNumberMax(), ref currentSpawnPointIndex, ref canUseSpawnPoint);
                float spawnDuration = RandomSpawnDuration(wave.Get_SpawnDurationMin(), wave.Get_SpawnDurationMax());
                WaveData.MonsterType monsterType = wave.Get_MonsterType();
                if (spawnPoint < canUseSpawnPoint.Length) {
                    spawnAmount++;
                    spawnMonster = SpawnMonster(spawnPoint, spawnDuration, monsterType, movingStyle, waveStyle);
                    yield return StartCoroutine(spawnMonster);
                }
            }
        }

        // First wait for every scheduled spawn to fire, so the live count below is not read before
        // the monsters exist.
        yield return new WaitUntil(() => spawnAmount == 0);

        yield return new WaitUntil(() => GameManager.instance.GetMonsterSpawnAmount() <= 0);

        float spawnDelay = wave.Get_SpawnDelay();
        // WaitForSeconds uses scaled time, so this delay stretches under slow motion.
        yield return new WaitForSeconds(spawnDelay);
    }

    private IEnumerator SpawnMonster(int number, float waitDuration, WaveData.MonsterType monsterType, MovingStyle movingStyle, WaveData.WaveStyle waveStyle = WaveData.WaveStyle.random) {
        yield return new WaitForSeconds(waitDuration);
        // A random type is resolved only at spawn time, which is when ChooseMonsterType's round
        // counters change.
        WaveData.MonsterType newMonsterType = monsterType == WaveData.MonsterType.random ? ChooseMonsterType() : monsterType;
        if (waveStyle == WaveData.WaveStyle.random) {
            spawnPointList[number].SpawnMonster(newMonsterType, GameUtility.ChooseSideForMovingStyle(movingStyle, number, SPAWNPOINT_AMOUNT));
        }
        else {
            spawnPointPattern1List[number].SpawnMonster(newMonsterType, GameUtility.ChooseSideForMovingStyle(movingStyle, number, SPAWNPOINTPATTERN1_AMOUNT));
        }

        // The check uses the requested type, so frogAndKrasue spawns never raise the live count
        // that CreateWave waits on.
        if (monsterType != WaveData.MonsterType.frogAndKrasue) {
            GameManager.instance.IncreaseMonsterSpawnAmount();
        }
        spawnAmount--;
    }

    /// <summary>
    /// Picks a spawn index by type. random draws from [min, max) until it finds one unused in this
    /// entry. right, up and left draw positions in canUseSpawnPoint whose entry is nonzero and
    /// unused, and return the position. circle1, circle2, fixLeft and fixRight walk the list from
    /// currentSpawnPointIndex and skip zero entries; for example, list {1,0,1} yields 0, then 2,
    /// then 3 once exhausted. pattern1 and fix draw from [min, max) with repeats allowed.
    /// </summary>
    private int ChooseSpawnPoint(WaveData.SpawnPointType spawnPointType, int randomRangeMin, int randomRangeMax, ref int currentSpawnPointIndex, ref int[] canUseSpawnPoint) {
        int returnIndex = -1;
        if (spawnPointType == WaveData.SpawnPointType.random) {
            do {
                returnIndex = Random.Range(randomRangeMin, randomRangeMax);
            }
            while (usedSpawnPoint[returnIndex] == 1);

            usedSpawnPoint[returnIndex] = 1;
        }
        else if (spawnPointType == WaveData.SpawnPointType.right || spawnPointType == WaveData.SpawnPointType.up || spawnPointType == WaveData.SpawnPointType.left) {
            do {
                returnIndex = Random.Range(0, canUseSpawnPoint.Length);
            }
            while (canUseSpawnPoint[returnIndex] == 0 || usedSpawnPoint[returnIndex] == 1);

            usedSpawnPoint[returnIndex] = 1;
        }
        else if (spawnPointType == WaveData.SpawnPointType.circle1 || spawnPointType == WaveData.SpawnPointType.circle2 || spawnPointType == WaveData.SpawnPointType.fixLeft || spawnPointType == WaveData.SpawnPointType.fixRight) {
            do {
                returnIndex = currentSpawnPointIndex;
                if (currentSpawnPointIndex < canUseSpawnPoint.Length) {
                    currentSpawnPointIndex++;
                }
                else break;
            }
            while (canUseSpawnPoint[currentSpawnPointIndex - 1] == 0);
        }
		else if(spawnPointType == WaveData.SpawnPointType.pattern1 || spawnPointType == WaveData.SpawnPointType.fix){
			returnIndex = Random.Range(randomRangeMin, randomRangeMax);			
		}

        return returnIndex;
    }

    private float RandomSpawnDuration(float durationMin, float durationMax) {

        // The float overload of Random.Range can return either bound.
        return Random.Range(durationMin, durationMax);
    }

    private int SumMonsterAmountPerWave(List<WaveData> currentWave) {
        int totalAmount = 0;
        for (int i = 0; i < currentWave.Count; i++) {
            totalAmount += currentWave[i].Get_MonsterAmount();
        }

        return totalAmount;
    }

    /// <summary>
    /// Makes a red krasue with a chance equal to reds left over monsters left in the round; for
    /// example, 2 of 10 gives 20%. Each call lowers the monster count, and a red pick also lowers
    /// the red count.
    /// </summary>
    private WaveData.MonsterType ChooseMonsterType() {
        WaveData.MonsterType type = WaveData.MonsterType.krasueGreen;
        if (Random.Range(0, monsterAmountPerWave) < specialAmountPerWave) {
            type = WaveData.MonsterType.krasueRed;
            specialAmountPerWave--;
        }
        monsterAmountPerWave--;

        return type;
    }
}
