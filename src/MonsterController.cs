/*
 * Base behaviour for an enemy that moves through animation and ends in one of two ways. Touching a
 * trigger tagged Player runs Attack, which costs the player HP. Otherwise a subclass's GetHit runs
 * Die, which adds score and spawns effects. SettingMovingStyle chooses animator parameters and
 * speed through Moving. Both endings destroy the object, and the isAttacked and isDie flags stop
 * the two endings from both reporting to GameManager.
 */
using UnityEngine;

public abstract class MonsterController : MonoBehaviour
{
    protected MonsterData data;
    protected GameConstant.MovingStyle movingStyle;
    protected bool isImmortal;
    /// <summary>
    /// Set by Attack. It makes Die return before scoring and stops later Player triggers from
    /// attacking again.
    /// </summary>
    protected bool isAttacked;
    /// <summary>
    /// Set at the start of Die, even when Die then returns early, so a later Attack skips the HP
    /// loss and the spawn count decrease.
    /// </summary>
    protected bool isDie;

    /// <summary>
    /// Optional: when left null, Die skips this effect.
    /// </summary>
    [SerializeField] protected GameObject krasueDiePrototype;
    [SerializeField] protected GameObject bloodSplashPrototype;
    [SerializeField] protected GameObject heartSplashPrototype;
    [SerializeField] protected Animator allPartAnime;
    [SerializeField] protected Animator bodyPartAnime;
    [SerializeField] Transform heartEffectParent;

    /// <summary>
    /// The spawn points pass isCounting as false only for the frogAndKrasue monster type.
    /// </summary>
    public abstract void Initialized(GameConstant.MovingStyle _movingStyle, bool isCounting);
    public abstract void GetHit(int dmg);

    void Start()
    {

    }

    void Update()
    {
    }

    protected void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !isAttacked)
        {
            Attack();
        }
    }

    public void SettingMovingStyle(GameConstant.MovingStyle _movingStyle)
    {
        movingStyle = _movingStyle;
        Moving();
    }

    /// <summary>
    /// Whether or not the monster is already dead, Attack still marks it as attacked and destroys
    /// it. Only the GameManager reports depend on isDie.
    /// </summary>
    protected void Attack()
    {
        if (!isDie)
        {
            GameManager.instance.LoseHP();
            GameManager.instance.DecreaseMonsterSpawnAmount();
        }
        isAttacked = true;

        DestroyMonster();
    }

    /// <summary>
    /// isAddCombo decides whether AddScore counts toward the combo and whether a heart splash
    /// appears. Passing isCount as false skips the decrease in spawn count.
    /// </summary>
    protected void Die(bool isAddCombo, bool isCount = true)
    {
        isDie = true;
        if (isAttacked)
        {
            return;
        }
        GameManager.instance.AddScore(isAddCombo);
        if (isCount)
        {
            GameManager.instance.DecreaseMonsterSpawnAmount();
        }

        // The integer overload of Random.Range excludes its upper bound, so each axis gets a
        // whole-degree angle from 0 to 359.
        Vector3 rot= new Vector3(Random.Range(0,360), Random.Range(0, 360), Random.Range(0, 360));
        Vector3 pos = transform.position;
        if(krasueDiePrototype != null)
        {
            Instantiate(krasueDiePrototype, transform.position, Quaternion.Euler(rot));
        }
        CreateSlashEffect(pos);
        if (isAddCombo)
        {
            Vector3 splashEffectPosition = heartEffectParent.transform.position;
            Instantiate(heartSplashPrototype, splashEffectPosition, Quaternion.identity);
        }
        DestroyMonster();
    }

    protected void DestroyMonster(float delay = 0f)
    {
        // With zero delay, Unity destroys the object at the end of the current frame, so code
        // after this call still runs in this frame.
        Destroy(this.gameObject, delay);
    }

    /// <summary>
    /// Set speed for both animator
    /// </summary>
    /// <param name="value"></param>
    protected void SetMovingSpeed(float value)
    {
        allPartAnime.speed = value;
        bodyPartAnime.speed = value;
    }

    protected void CreateSlashEffect(Vector3 postion)
    {
        if (bloodSplashPrototype != null)
        {
            Vector3 slashRot;
            // The integer Random.Range excludes 4, so each of the four slash angles below is
            // equally likely.
            int randomSlashRot = Random.Range(0, 4);
            if(randomSlashRot == 0)
            {
                slashRot = new Vector3(-30, 90, 2);
            }
            else if(randomSlashRot == 1)
            {
                slashRot = new Vector3(-120, 90, 2);
            }
            else if (randomSlashRot == 2)
            {
                slashRot = new Vector3(-60, 90, 2);
            }
            else
            {
                slashRot = new Vector3(-150, 90, 2);
            }
            Instantiate(bloodSplashPrototype, postion, Quaternion.Euler(slashRot));
        }
    }

    /// <summary>
    /// Only the six listed styles set animator parameters, and any other value leaves them as they
    /// were. The animator speeds are still taken from GameManager in every case.
    /// </summary>
    void Moving()
    {
        if(movingStyle == GameConstant.MovingStyle.normal_left)
        {
            MoveNormalStyle(true);
        }
        else if(movingStyle == GameConstant.MovingStyle.normal_right)
        {
            MoveNormalStyle(false);
        }
        else if(movingStyle == GameConstant.MovingStyle.swing_left)
        {
            MoveSwingStyle(true);
        }
        else if (movingStyle == GameConstant.MovingStyle.swing_right)
        {
            MoveSwingStyle(false);
        }
        else if(movingStyle == GameConstant.MovingStyle.pattern1_left)
        {
            MovePattern1Style(true);
        }
        else if (movingStyle == GameConstant.MovingStyle.pattern1_right)
        {
            MovePattern1Style(false);
        }

        allPartAnime.speed = GameManager.instance.GetMonsterSpeed();
        bodyPartAnime.speed = GameManager.instance.GetMonsterSpeed();
    }

    // Normal moving animation
    void MoveNormalStyle(bool isLeft)
    {
        // MovingStyle on the whole-body animator selects the path family: 1 for normal and swing,
        // 2 for pattern1. Moving on the body animator selects the variant within it.
        allPartAnime.SetInteger("MovingStyle", 1);
        //enable left or right animation
        if (isLeft)
        {
            bodyPartAnime.SetInteger("Moving", 0);
        }
        else
        {
            bodyPartAnime.SetInteger("Moving", 1);
        }
    }

    // Swing moving animation
    void MoveSwingStyle(bool isLeft)
    {
        allPartAnime.SetInteger("MovingStyle", 1);
        //enable left or right animation
        if (isLeft)
        {
            bodyPartAnime.SetInteger("Moving", 2);
        }
        else
        {
            bodyPartAnime.SetInteger("Moving", 3);
        }
    }

    void MovePattern1Style(bool isLeft)
    {
        allPartAnime.SetInteger("MovingStyle", 2);
        //enable left or right animation
        if (isLeft)
        {
            bodyPartAnime.SetInteger("Moving", 1);
        }
        else
        {
            bodyPartAnime.SetInteger("Moving", 1);
        }
    }
}
