using UnityEngine;
using Lean.Pool;
using static GameConstant;
/// <summary>
/// One heavy heart hit kills and keeps the combo; a lighter killing hit kills without combo credit.
/// </summary>
public class KrasueGreen : MonsterController {
    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {
    }

    override public void Initialized(GameConstant.MovingStyle movingStyle, bool isCounting = true) {
        data = new MonsterData(KRASURE_GREEN_HP);
        SettingMovingStyle(movingStyle);
    }

	/// <summary>
	/// HP is never reduced, so a hit below the HP only sets invulnerability, and with no reset here
	/// later hits are ignored.
	/// </summary>
	public override void GetHit(int dmg) {
		if (isImmortal == false) {
			AudioController.PlaySlashRandomAudio();
			AudioController.PlayfleshAudio();
			isImmortal = true;

			if (data.Get_HP() - dmg <= 0) {
				Die((dmg == ATTACK_HEART_DMG), true);
			}
		}
	}
}
