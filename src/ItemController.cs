/*
 * Keeps the dust meter that combo kills fill and spends it as a slow-motion power.
 * IncreaseDustAmount caps the meter at DUST_MAXAMOUNT. UseDust works only when the meter is full:
 * it freezes time for a 2.5-second real-time intro, then DustEffect runs 10 real seconds at
 * DUST_EFFECT_TIMESCALE before restoring scale 1 and the UI.
 */
using System.Collections;
using System.Collections.Generic;
using Lean.Pool;
using UnityEngine;
using UnityEngine.UI;

public class ItemController : MonoBehaviour {
    [SerializeField] private UIController uiController = null;
    [SerializeField] private MouseController mouseController = null;
    [SerializeField] private GameObject effectPrototype = null;
    [SerializeField] private GameObject dustImageEffect = null;
    [SerializeField] private Transform effectParent = null;
    [SerializeField] private Image dustAmountImage = null;
    private float dustAmount = 0;

    public void UseDust() {
        if (dustAmount == GameConstant.DUST_MAXAMOUNT) {
            // The meter empties at once, so a second call during the effect does nothing.
            dustAmount = 0;
            uiController.ShowOption(false);
            GameManager.instance.SetTimeScale(false, 0);
            SetTrail(false);
            Instantiate(effectPrototype, effectParent);
            StartCoroutine(DustEffect());
            AudioController.PlayerUltimate();
        }
    }

    public IEnumerator DustEffect() {
        yield return new WaitForSecondsRealtime(2.5f);
        GameManager.instance.SetTimeScale(false, GameConstant.DUST_EFFECT_TIMESCALE);
        SetTrail(true);
        mouseController.SetTrailLife(GameConstant.CUTTRAIL_TIME * GameConstant.DUST_EFFECT_TIMESCALE);
        print(GameConstant.CUTTRAIL_TIME * GameConstant.DUST_EFFECT_TIMESCALE);
        yield return new WaitForSecondsRealtime(10);
        // Setting 1 also saves 1 as the scale that PauseGame resumes to.
        GameManager.instance.SetTimeScale(false, 1);
        mouseController.SetTrailLife(GameConstant.CUTTRAIL_TIME);
        uiController.ShowOption(true);
        ShowDustAmount();
    }

    public void IncreaseDustAmount() {
        dustAmount = dustAmount + 1 > GameConstant.DUST_MAXAMOUNT ? GameConstant.DUST_MAXAMOUNT : dustAmount + 1;
        ShowDustAmount();
    }

    public void ShowDustAmount() {
        // dustAmount is a float, so this gives a fraction between 0 and 1 instead of an integer
        // division.
        dustAmountImage.fillAmount = dustAmount / GameConstant.DUST_MAXAMOUNT;
        dustImageEffect.SetActive(dustAmount == GameConstant.DUST_MAXAMOUNT);
    }

    public void SetTrail(bool value) {
        mouseController.SetShowTrail(value);
    }
}
