/*
 * Plays a splash sequence, then loads the MainMenu scene. Start caps the frame rate at 60 and runs
 * one coroutine. That coroutine hides four images, then fades Logo03, Logo01, Logo02 and Title in
 * and out, one at a time in that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PreloadFlowController : MonoBehaviour
{
    public Image Logo01;
    public Image Logo02;
    public Image Logo03;
    public Image Title;

    void Start()
    {
        Application.targetFrameRate = 60;
        StartCoroutine(StartFlow());
    }

    private IEnumerator StartFlow(){
        Logo01.canvasRenderer.SetAlpha(0);
        Logo02.canvasRenderer.SetAlpha(0);
        Logo03.canvasRenderer.SetAlpha(0);
        Title.canvasRenderer.SetAlpha(0);

        // Each fade lasts 1 s but each wait is 1.5 s, leaving 0.5 s of rest. The whole run takes
        // 0.5 + 8 × 1.5 = 12.5 s before ToMainMenu is called.
        yield return new WaitForSeconds(0.5f);

        Logo03.CrossFadeAlpha(1f, 1.0f, false);

        yield return new WaitForSeconds(1.5f);

        Logo03.CrossFadeAlpha(0f, 1.0f, false);

        yield return new WaitForSeconds(1.5f);

        Logo01.CrossFadeAlpha(1f, 1.0f, false);

        yield return new WaitForSeconds(1.5f);

        Logo01.CrossFadeAlpha(0f, 1.0f, false);

        yield return new WaitForSeconds(1.5f);

        Logo02.CrossFadeAlpha(1f, 1.0f, false);

        yield return new WaitForSeconds(1.5f);

        Logo02.CrossFadeAlpha(0f, 1.0f, false);

        yield return new WaitForSeconds(1.5f);

        Title.CrossFadeAlpha(1f, 1.0f, false);

        yield return new WaitForSeconds(1.5f);

        Title.CrossFadeAlpha(0f, 1.0f, false);

        yield return new WaitForSeconds(1.5f);

        ToMainMenu();
    }

    public void ToMainMenu(){
        SceneManager.LoadScene("MainMenu");
    }
}
