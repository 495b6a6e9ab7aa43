/*
 * A boss that descends for 7 seconds and then, for a fixed spell, takes any number of cuts. Each
 * cut adds to the GameManager's boss hit count, and the hits become score when it dies. Ready
 * switches the scene into slow motion and boss presentation. BossDie scores, lowers the live
 * count, bursts effects and restores normal time half a second later.
 */
using Lean.Pool;
using UnityEngine;
using static GameConstant;

public class KrasueBoss : MonsterController {
    [SerializeField] Collider collider;
    private MouseController mouseController;

    // Start is called before the first frame update
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    override public void Initialized(GameConstant.MovingStyle movingStyle, bool isCounting = true) {
        data = new MonsterData(1);
        mouseController = GameObject.Find("SlashPoint").GetComponent<MouseController>();
        transform.localEulerAngles = new Vector3(0, 0, -180);
        transform.localPosition = new Vector3(0, 50, 8.2f);
        iTween.MoveTo(gameObject, iTween.Hash("y", 31, "time", 7, "easetype", iTween.EaseType.easeOutBack, "islocal", true));
        // Ready enables the collider once the 7-second descent ends.
        Invoke("Ready", 7);
    }

    public override void GetHit(int dmg) {
        // The slash effect goes at the cursor, projected 26 units in front of the camera.
        Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 26));
        CreateSlashEffect(pos);
        GameManager.instance.AddBossHit();
        iTween.ShakePosition(gameObject, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 0.1f));
        AudioController.PlaySlashRandomAudio();
        AudioController.PlayfleshAudio();
    }

    private void Ready() {
        collider.enabled = true;
        GameManager.instance.SetTimeScale(false, DUST_EFFECT_TIMESCALE);
        GameObject.Find("BackgroundCanvas").GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        Camera.main.GetComponent<Animator>().SetBool("Boss", true);
        mouseController.SetTrailLife(CUTTRAIL_TIME * DUST_EFFECT_TIMESCALE);
        // Invoke counts scaled time, so multiplying by the slow-motion scale keeps the fight at
        // about KRASURE_BOSS_DURATION real seconds while that scale holds.
        Invoke("BossDie", KRASURE_BOSS_DURATION * DUST_EFFECT_TIMESCALE);
    }

    private void BossDie() {
        GameManager.instance.AddScoreFromBoss();
        GameManager.instance.DecreaseMonsterSpawnAmount();
        Vector3 pos = transform.position;
        pos.z += 3;
        pos.y += 3;
        // Six death effects are stacked 0.5 apart upward, each with a random rotation.
        for (int i = 0; i < 6; i++) {
            Instantiate(krasueDiePrototype, pos, Quaternion.Euler(new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360))));
            pos.y += 0.5f;
        }
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 1f));
        AudioController.PlayBossDie();
        Invoke("SetTimeToNormal", 0.5f);
        gameObject.SetActive(false);
        DestroyMonster(2);
    }

    private void SetTimeToNormal() {
        GameManager.instance.SetTimeScale(false, 1);
        mouseController.SetTrailLife(CUTTRAIL_TIME);
    }

}
