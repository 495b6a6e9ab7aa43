/*
 * Central game state, shared through the static instance: HP with a brief post-hit immunity, score
 * with combo tiers and quick-kill bonuses, boss-hit scoring, the live-monster count that wave flow
 * waits on, and a remembered time scale. Monsters and controllers call into it, and each change
 * pushes fresh values to the UIController. GeneratorController calls EndWave between rounds, which
 * loads the next round's monster speed. Losing all HP, or finishing round five, runs EndGame,
 * which stops spawning, uploads the score and shows the ending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
    public static GameManager instance;

    private UIController uiController;
    private ItemController itemController;
    private GeneratorController generatorController;

    private int hp;
    private int score;
    private int currentBonus;
    private int currentCombo;
    private int currentQuickTime;
    private int currentMonsterSpawnAmount;
    private int currentDustAmount;
    private int currentBossHit;
    private float currentTimeScale;
    private float currentImmortalDuration;
    private float currentMonsterSpeed;
    private bool isImmortal;
    private bool isPause;

    /// <summary>
    /// The first GameManager becomes instance; a later copy destroys its own GameObject.
    /// </summary>
    private void Awake() {
        if (instance == null) {
            instance = this;
        }
        else if (instance != this) {
            Destroy(gameObject);
        }

        Initialized();
    }

    void Start() {

    }
    void Update() {
        // Advances the post-hit immunity window that LoseHP opens.
        CheckImmortal();
    }

    public void ResetButton() {
        // Time.timeScale persists across scene loads, so it is put back to 1 before loading;
        // ExitButton does the same.
        SetTimeScale(false, 1);
        AudioController.PlayClickButtonAudio();
        AudioController.StopMusic();
        SceneManager.LoadScene("TestFPS");
    }

    public void ExitButton() {
        SetTimeScale(false, 1);
        AudioController.PlayClickButtonAudio();
        AudioController.StopMusic();
        SceneManager.LoadScene("MainMenu");
    }

    public void StartGame() {
        AudioController.SetVolumnHeartBeatLevel01(1);
        AudioController.PlayBeginGamePhaseAudio();
        generatorController.StartGame();
    }

    /// <summary>
    /// Kills after HP reaches 0 do not count. A combo kill raises the combo and takes the highest
    /// tier reached, checked from step 3 down. A non-combo kill first resets the combo and bonus to
    /// 1, so it adds exactly 1. Every kill also counts toward the quick-kill bonus.
    /// </summary>
    public void AddScore(bool isAddCombo) {
        if (hp <= 0) return;

        currentQuickTime += 1;

        if (isAddCombo) {
            currentCombo += 1;
            if (currentCombo >= GameConstant.COMBO_STEP3_AMOUNT) {
                currentBonus = GameConstant.COMBO_STEP3_BONUS;
            }
            else if (currentCombo >= GameConstant.COMBO_STEP2_AMOUNT) {
                currentBonus = GameConstant.COMBO_STEP2_BONUS;
            }
            else if (currentCombo >= GameConstant.COMBO_STEP1_AMOUNT) {
                currentBonus = GameConstant.COMBO_STEP1_BONUS;
            }
            else {
                currentBonus = 1;
            }
        }
        else {
            ResetCombo(false);
        }

        score += currentBonus;

        if (isAddCombo) {
            itemController.IncreaseDustAmount();
        }

        UpdateScoreUI();
    }

    /// <summary>
    /// Pays a bonus equal to the kills since the previous call when there were at least three; for
    /// example, 5 kills add 5 points. The counter restarts either way.
    /// </summary>
    public void AddBonus() {
        if (currentQuickTime >= 3) {
            score += currentQuickTime;
            uiController.ShowBonus(currentQuickTime);
            UpdateScoreUI();
        }

        currentQuickTime = 0;
    }

    public void AddBossHit() {
        uiController.ShowBossHit(++currentBossHit);
    }

    /// <summary>
    /// Multiplies the boss hit count by the current combo tier's bonus and overwrites
    /// currentBossHit with the product; below the first tier, the hits are added unchanged.
    /// </summary>
    public void AddScoreFromBoss() {
        if (currentCombo >= GameConstant.COMBO_STEP3_AMOUNT) {
            currentBossHit = GameConstant.COMBO_STEP3_BONUS * currentBossHit;
        }
        else if (currentCombo >= GameConstant.COMBO_STEP2_AMOUNT) {
            currentBossHit = GameConstant.COMBO_STEP2_BONUS * currentBossHit;
        }
        else if (currentCombo >= GameConstant.COMBO_STEP1_AMOUNT) {
            currentBossHit = GameConstant.COMBO_STEP1_BONUS * currentBossHit;
        }

        score += currentBossHit;

        UpdateScoreUI();
    }

    /// <summary>
    /// A hit starts a window of IMMORTAL_DURATION seconds in which further hits are ignored; hp is
    /// clamped at 0 and the game ends once it reaches 0; hits after that are ignored.
    /// </summary>
    public void LoseHP() {
        if (isImmortal == false && hp > 0) {
            isImmortal = true;
            currentImmortalDuration = 0;

            ResetCombo(true);

            hp = hp - 1 < 0 ? 0 : hp - 1;

            UpdateHPUI(true);

            if (hp == 0) {
                // EndGame(false) is the loss path; hp at 0 also blocks later AddScore and
                // RestoreHP calls.
                StartCoroutine(EndGame(false));
            }
        }
    }

    /// <summary>
    /// Healing is clamped at CHARACTER_HP; a lost game stays lost.
    /// </summary>
    public void RestoreHP() {
        if (hp <= 0) return;

        hp = hp + 1 > GameConstant.CHARACTER_HP ? GameConstant.CHARACTER_HP : hp + 1;

        UpdateHPUI();
    }

    /// <summary>
    /// Counts monsters still alive. GeneratorController raises it per spawn and waits for it to
    /// reach 0 before leaving a wave entry; monster code lowers it.
    /// </summary>
    public void IncreaseMonsterSpawnAmount() {
        currentMonsterSpawnAmount += 1;
    }

    public void DecreaseMonsterSpawnAmount() {
        currentMonsterSpawnAmount -= 1;
    }

    public void SetMonsterSpawnAmount(int value) {
        currentMonsterSpawnAmount = value;
    }

    public int GetMonsterSpawnAmount() {
        return currentMonsterSpawnAmount;
    }

    public void PauseGame() {
        // Pausing saves nothing, because SetTimeScale skips storing 0, so resuming restores
        // whatever scale ran before, such as the dust slow motion.
        isPause = !isPause;
        itemController.SetTrail(!isPause);
        AudioController.PlayClickButtonAudio();
        if (isPause) {
            SetTimeScale(false, 0);
            return;
        }

        SetTimeScale(true);
    }

    /// <summary>
    /// wave is the 1-based number of the round just finished; the waits use real time, so they run
    /// whatever Time.timeScale is.
    /// </summary>
    public IEnumerator EndWave(int wave) {
        AudioController.FadeOutMusic();
        yield return new WaitForSecondsRealtime(1f);
        // Finishing round 5 wins the game instead of starting a transition.
        if (wave == 5) {
            StartCoroutine(EndGame(true));
        }
        else {
            uiController.ShowEndWave(wave);

            yield return new WaitForSecondsRealtime(0.4f);

            AudioController.LightBulbFlicker();

            yield return new WaitForSecondsRealtime(3.2f);

            if (wave < 4) {
                AudioController.LightBulbFlicker();

                yield return new WaitForSecondsRealtime(2f);
            }
            else if (wave == 4) {
                AudioController.PlayKrasueMoanAudio();
                yield return new WaitForSecondsRealtime(4f);
            }

            AudioController.FadeInMusic();

            // Indexing by the 1-based number loads the speed entry for the coming round: after
            // round 1, entry 1 serves round 2, while Initialized loaded entry 0 for round 1.
            SetWaveData(wave);
        }

    }

    public float GetMonsterSpeed() {
        return currentMonsterSpeed;
    }

    public void ResetCombo(bool isUpdateUI = true) {
        currentCombo = 0;
        currentBonus = 1;
        if (isUpdateUI) {
            UpdateScoreUI();
        }
    }

    /// <summary>
    /// isReverse restores the saved scale; otherwise value is applied and also saved unless it is
    /// 0. For example, SetTimeScale(false, 0.5) saves 0.5, SetTimeScale(false, 0) pauses and keeps
    /// 0.5, and SetTimeScale(true) returns to 0.5.
    /// </summary>
    public void SetTimeScale(bool isReverse, float value = 0) {
        if (isReverse) {
            Time.timeScale = currentTimeScale;
        }
        else {
            if (value != 0) {
                currentTimeScale = value;
            }
            Time.timeScale = value;
        }
    }

    private void Initialized() {
        SetTimeScale(false, 1);
        uiController = GameObject.Find("GameSystem").GetComponent<UIController>();
        itemController = GameObject.Find("GameSystem").GetComponent<ItemController>();
        generatorController = GameObject.Find("GameSystem").GetComponent<GeneratorController>();
        hp = GameConstant.CHARACTER_HP;
        score = 0;
        currentCombo = 0;
        currentBonus = 1;
        SetWaveData(0);

        UpdateAllUI();
    }

    private void CheckImmortal() {
        if (isImmortal) {
            // Time.deltaTime is scaled, so the immunity window stretches under slow motion and
            // halts while paused.
            if (currentImmortalDuration >= GameConstant.IMMORTAL_DURATION) {
                isImmortal = false;
            }
            else {
                currentImmortalDuration += Time.deltaTime;
            }
        }
    }

    private void SetWaveData(int wave) {
        currentMonsterSpeed = GameConstant.KRASUE_SPEEDPERWAVE[wave];
    }

    private IEnumerator EndGame(bool isWin) {
        // The upload runs as its own coroutine and is not awaited; the ending screen appears after
        // 3 real seconds.
        StartCoroutine(UserManager.instance.UpdateScoreToServer(score));
        generatorController.EndGame();
        AudioController.SetVolumnHeartBeatLevel01(0);
        AudioController.FadeOutMusic();
        yield return new WaitForSecondsRealtime(3);
        uiController.ShowEnding(score, isWin);
    }

    private void UpdateAllUI() {
        UpdateHPUI();
        UpdateScoreUI();
        UpdateItemUI();
    }

    private void UpdateScoreUI() {
        uiController.ShowScore(score);
        uiController.ShowCombo(currentCombo);
        uiController.ShowComboBonus(currentBonus);
    }

    private void UpdateHPUI(bool isGetHit = false) {
        uiController.ShowHP(hp);
        uiController.ShowGetHitAnim(isGetHit, hp);
        if (isGetHit) {
            AudioController.PlayerGetHit();
        }
    }

    private void UpdateItemUI() {
        itemController.ShowDustAmount();
    }
}
