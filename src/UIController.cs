/*
 * Pushes game state into the HUD: score, hearts, combo, bonus pop-ups, boss hits, wave
 * transitions, the ending screen and the option panel. It keeps no game state of its own. Each
 * Show method overwrites its display from its arguments, using references assigned in the editor.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIController : MonoBehaviour
{
    [SerializeField] UnityEngine.U2D.SpriteAtlas uiAtlas;
    [SerializeField] TextMeshProUGUI scoreText;
    [SerializeField] TextMeshProUGUI bossHitText;
    [SerializeField] Text comboAmountText;
    [SerializeField] Text comboBonusText;
    [SerializeField] Text endWaveText;
    [SerializeField] Text finalScore;
    [SerializeField] Image[] hpImage;
    [SerializeField] Animator getHitAnim;
    [SerializeField] Animator endWave;
    [SerializeField] Animator ending;
    [SerializeField] Animator bonusEffectPrototype;
    [SerializeField] GameObject[] scoreParticle;
    [SerializeField] GameObject character;
    [SerializeField] GameObject lifePanel;
    [SerializeField] GameObject itemPanel;
    [SerializeField] GameObject bossPanel;
    [SerializeField] GameObject endingcanvas;
    [SerializeField] GameObject normalLight;
    [SerializeField] GameObject bossLight;
    [SerializeField] GameObject stageCollider;
    [SerializeField] GameObject optionPanel;
    [SerializeField] Transform bonusEffectParent;

    public void ShowScore(int score)
    {
        scoreText.text = score.ToString();
    }

    public void ShowHP(int hp)
    {
        // For example, hp 3 with five images fills indexes 0 to 2 and blanks 3 and 4. An hp above
        // the array length fills every image, and zero or less blanks them all.
        for(int i = 0; i < hpImage.Length; i++)
        {
            if(i < hp)
            {
                hpImage[i].sprite = uiAtlas.GetSprite("Heart_Full");
            }
            else
            {
                hpImage[i].sprite = uiAtlas.GetSprite("Heart_Blank");
            }
        }
    }

    public void ShowCombo(int combo)
    {
        comboAmountText.text = "คอมโบ x " + combo;
    }

    public void ShowComboBonus(int bonus)
    {
        comboBonusText.text = "(คะแนนคูณ" + bonus + ")";
        // The bonus value also sets how many score particles are active.
        ShowScoreBonusParticle(bonus);
    }

    public void ShowGetHitAnim(bool value, int heart)
    {
        getHitAnim.SetBool("GetHit", value);
        getHitAnim.SetInteger("Heart", heart);
    }

    public void ShowEndWave(int wave)
    {
        endWave.SetInteger("Stage", wave);
        // The wave argument counts from zero, so the displayed stage number is one higher.
        endWaveText.text = "ด่านที่ " + (wave + 1);
        // Wave 4 switches to the boss layout. The character, life and item panels, the normal
        // light and the stage collider are turned off, and the boss panel and boss light are
        // turned on.
        if(wave == 4)
        {
            character.SetActive(false);
            lifePanel.SetActive(false);
            itemPanel.SetActive(false);
            bossPanel.SetActive(true);

            normalLight.SetActive(false);
            bossLight.SetActive(true);

            stageCollider.SetActive(false);
        }
    }

    public void ShowBonus(int amount)
    {
        // Each call creates a new pop-up under bonusEffectParent and moves it to the cursor,
        // converted at 10 units in front of the camera.
        Animator anime = Instantiate(bonusEffectPrototype, bonusEffectParent);
        Vector3 mouseCursorPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f));
        anime.transform.position = mouseCursorPos;
        anime.GetComponentInChildren<Text>().text = "สังหาร\nฉับพลัน\n+" + amount;
    }

    public void ShowBossHit(int amount)
    {
        bossHitText.text = "+" + amount;
    }

    public void ShowEnding(int score, bool isWin)
    {
        finalScore.text = "คะแนนรวม " + score;
        endingcanvas.SetActive(true);
        ending.SetBool("Win", isWin);
    }

    public void ShowOption(bool isShow)
    {
        optionPanel.SetActive(isShow);
    }

    void ShowScoreBonusParticle(int bonus)
    {
        for(int i = 0; i < scoreParticle.Length; i++)
        {
            // bonus - 1 particles are enabled. Bonus 1 shows none and bonus 3 shows the first two.
            // Any bonus above the array length shows all of them.
            if(i < bonus-1)
            {
                scoreParticle[i].SetActive(true);
            }
            else
            {
                scoreParticle[i].SetActive(false);
            }
        }
    }
}
