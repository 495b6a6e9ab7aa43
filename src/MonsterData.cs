/*
 * Holds one monster's hit points, set at construction and replaceable through Set_HP.
 */
using UnityEngine;

public class MonsterData
{
    private int hp;
    public MonsterData(int _hp)
    {
        hp = _hp;
    }

    public void Set_HP(int value){
        hp = value;
    }
    public int Get_HP(){
        return hp;
    }
}
