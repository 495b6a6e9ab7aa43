/*
 * Places a spawn point on a half circle around SPAWNPOINT_CENTER and creates monsters as its
 * children. Initialized must run before SpawnMonster, because the frog facing rule reads
 * spawnNumber.
 */
using UnityEngine;

public class SpawnPointController : MonoBehaviour
{
    public KrasueGreen krasueGreenPrototype;
    public KrasueRed krasueRedPrototype;
    public KrasueBoss krasueBossPrototype;
    public Frog frogPrototype;
    protected int spawnNumber;

    public void Initialized(int number)
    {
        spawnNumber = number;
        // For example, with five spawn points the step is 45 degrees, so point 2 sits at 90
        // degrees, directly above the centre at radius distance.
        float direction = 180 / (GameConstant.SPAWNPOINT_AMOUNT - 1) * number;
        float x = GameConstant.SPAWNPOINT_RADIUS * Mathf.Cos(direction * Mathf.PI / 180) + GameConstant.SPAWNPOINT_CENTER.x;
        float y = GameConstant.SPAWNPOINT_RADIUS * Mathf.Sin(direction * Mathf.PI / 180) + GameConstant.SPAWNPOINT_CENTER.y;
        transform.position = new Vector3(x, y, GameConstant.SPAWNPOINT_CENTER.z);
        // Rotated so local up points along the radius toward the centre.
        transform.eulerAngles = new Vector3(0, 0, 90 + direction);
    }

    public void SpawnMonster(WaveData.MonsterType monsterType, GameConstant.MovingStyle movingStyle)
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
        else if(monsterType == WaveData.MonsterType.frog || monsterType == WaveData.MonsterType.frogAndKrasue)
        {
            // The frogAndKrasue type also spawns the frog prototype and differs only in the
            // isCounting flag.
            monster = Instantiate(frogPrototype);
        }


        // The monster is placed at the spawn point's origin and inherits its rotation.
        monster.transform.parent = transform;
        monster.transform.localPosition = Vector3.zero;
        // Frogs at the last spawn point are turned 180 degrees about y. Every other monster keeps
        // the spawn point's orientation.
        if ((monsterType == WaveData.MonsterType.frog || monsterType == WaveData.MonsterType.frogAndKrasue) && spawnNumber == GameConstant.SPAWNPOINT_AMOUNT - 1)
        {
            monster.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            monster.transform.localEulerAngles = Vector3.zero;
        }
        // isCounting is false only for frogAndKrasue and true for every other type.
        monster.Initialized(movingStyle, monsterType == WaveData.MonsterType.frogAndKrasue? false: true);
    }
}
