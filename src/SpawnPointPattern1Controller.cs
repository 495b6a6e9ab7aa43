/*
 * A spawn point variant whose Initialized computes no arc position. Instead, point 1 is mirrored
 * across x = 0 and turned 180 degrees about y, and other points stay where they were placed. Both
 * methods use new, so they hide the base methods rather than override them. Which version runs
 * depends on the static type of the reference used.
 */
using UnityEngine;

public class SpawnPointPattern1Controller : SpawnPointController
{
    new public void Initialized(int number)
    {
        spawnNumber = number;
        // For example, a point at x = 3 moves to x = -3, and y and z stay the same.
        if (number == 1)
        {
            Vector3 newPos = transform.position;
            newPos.x *= -1;
            Vector3 newRot = transform.localEulerAngles;
            newRot.y = 180;
            transform.position = newPos;
            transform.localEulerAngles = newRot;
        }
    }

    /// <summary>
    /// Monster selection, placement and the isCounting rule match the base SpawnMonster. The frog
    /// flip still compares spawnNumber against SPAWNPOINT_AMOUNT - 1.
    /// </summary>
    new public void SpawnMonster(WaveData.MonsterType monsterType, GameConstant.MovingStyle movingStyle)
    {
        MonsterController monster = null;
        if (monsterType == WaveData.MonsterType.krasueGreen)
        {
            monster = Instantiate(krasueGreenPrototype);
        }
        else if (monsterType == WaveData.MonsterType.krasueRed)
        {
            monster = Instantiate(krasueRedPrototype);
        }
        else if (monsterType == WaveData.MonsterType.krasueBoss)
        {
            monster = Instantiate(krasueBossPrototype);
        }
        else if (monsterType == WaveData.MonsterType.frog || monsterType == WaveData.MonsterType.frogAndKrasue)
        {
            monster = Instantiate(frogPrototype);
        }


        monster.transform.parent = transform;
        monster.transform.localPosition = Vector3.zero;
        if ((monsterType == WaveData.MonsterType.frog || monsterType == WaveData.MonsterType.frogAndKrasue) && spawnNumber == GameConstant.SPAWNPOINT_AMOUNT - 1)
        {
            monster.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            monster.transform.localEulerAngles = Vector3.zero;
        }
        monster.Initialized(movingStyle, monsterType == WaveData.MonsterType.frogAndKrasue ? false : true);
    }
}
