/*
 * A frog monster that helps the player when touched and costs them when cut. A Player trigger
 * heals one HP once. A lethal cut resets the combo and scores nothing. Either path removes the
 * frog and, when it is counted, lowers the GameManager's live-monster count that waves wait on.
 */
using UnityEngine;
using Lean.Pool;
using static GameConstant;
public class Frog : MonsterController {
    // Start is called before the first frame update
    private bool isHeal = false;
	private bool isCount;
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

	private void OnTriggerEnter(Collider other) {
		if (other.CompareTag("Player") && isHeal == false) {
			Heal();
		}
	}

    public override void Initialized(GameConstant.MovingStyle movingStyle, bool isCounting = true) {
		data = new MonsterData(KRASURE_GREEN_HP);
		// With isCounting false, neither Heal nor Die decrements the live-monster count.
		isCount = isCounting;
        SettingMovingStyle(movingStyle);
        AudioController.PlayFrog();		
	}

	public void Moving(){
		float animeSpeed = allPartAnime.speed;
		iTween.Stop(gameObject);
		// The time is divided by the animator speed so the rise matches the clip; for example,
		// speed 2 gives about 0.21 s.
		iTween.MoveBy(gameObject, iTween.Hash("y", 3f, "time", 0.417f / animeSpeed, "easetype",iTween.EaseType.linear));
	}

	public override void GetHit(int dmg) {
		if (isImmortal == false) {
			AudioController.PlayFrog();
			AudioController.PlaySlashRandomAudio();
			isImmortal = true;

			if (data.Get_HP() - dmg <= 0) {
				Die((dmg == ATTACK_HEART_DMG), isCount);
			}
		}
	}

	private void Heal() {
		AudioController.PlayFrog();
		GameManager.instance.RestoreHP();
		if (isCount) {
			GameManager.instance.DecreaseMonsterSpawnAmount();
		}
		isHeal = true;
		DestroyMonster(0);
	}

	private void Die(bool isAddCombo, bool isCount = true) {
		if (isCount) {
			GameManager.instance.DecreaseMonsterSpawnAmount();
		}
		GameManager.instance.ResetCombo(true);		
		Vector3 pos = transform.position;
		CreateSlashEffect(pos);
		DestroyMonster(0);
	}
}
