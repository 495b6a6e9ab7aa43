/*
 * A red krasue that survives a non-lethal cut by dashing. The cut breaks the combo, disables its
 * head collider and calls SetMovingSpeed(2.0f), and the monster can be hit again 0.2 s later. A
 * lethal cut calls Die.
 */
using Lean.Pool;
using UnityEngine;
using static GameConstant;

public class KrasueRed : MonsterController {
	[SerializeField] private Collider headCollider;
	[SerializeField] private GameObject dashEffect;
    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    override public void Initialized(GameConstant.MovingStyle movingStyle, bool isCounting = true) {
        data = new MonsterData(KRASURE_RED_HP);
        SettingMovingStyle(movingStyle);
    }

	public override void GetHit(int dmg) {
		if (isImmortal == false) {
			headCollider.enabled = false;
			AudioController.PlaySlashRandomAudio();
			AudioController.PlayfleshAudio();
			isImmortal = true;
			if (data.Get_HP() - dmg <= 0) {
				Die((dmg == ATTACK_HEART_DMG), true);
			}
			else {
				Dash();
			}
		}
	}

	private void Dash() {
		GameManager.instance.ResetCombo(true);
		AudioController.PlaySlashHead();
		dashEffect.SetActive(true);
		SetMovingSpeed(2.0f);
		// Invoke uses scaled time, so under slow motion the 0.2 s lasts longer in real time.
		Invoke("CanHit", 0.2f);
	}

	private void CanHit() {
		isImmortal = false;
	}
}
