/*
 * Runs the main menu. Start fades the background in, then the button panel, and resumes a login
 * flagged in PlayerPrefs through UserManager.instance.LoginFB. The start button fades both out and
 * loads the game scene. The login and logout buttons forward to the same UserManager singleton and
 * switch which button panel is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
    public GameObject BG;
    public GameObject buttonPanel;
    public GameObject firstButtonPanel;
    public GameObject secondButtonPanel;
    public GameObject thirdButtonPanel;

    private Animator BGAnim;
    private Animator buttonPanelAnim;

    private bool isPressStart;

    void Start()
    {
        buttonPanelAnim = buttonPanel.GetComponent<Animator>();
        BGAnim = BG.GetComponent<Animator>();
        StartCoroutine(StartFlow());
    }

    public void ToGameButton(){
        // isPressStart is set once and never cleared, so repeated presses before the scene changes
        // start only one fade-out coroutine.
        if(!isPressStart){
            StartCoroutine(ToGameSceneFlow());
            isPressStart = true;
        }
    }

    public void ShowScoreButton(){
        AudioController.PlayClickButtonAudio();
    }

    private IEnumerator StartFlow(){

        yield return new WaitForSeconds(0.5f);

        BGAnim.SetBool("StartFadeIn", true);

        yield return new WaitForSeconds(1.8f);

        buttonPanelAnim.SetBool("StartFadeIn", true);

        // GetInt returns 0 for a missing key, so only a stored 1 gets here. The flag is cleared
        // first, so each stored flag triggers the login once.
        if(PlayerPrefs.GetInt("LoginComplete") == 1)
        {
            PlayerPrefs.SetInt("LoginComplete", 0);
            firstButtonPanel.SetActive(false);
            UserManager.instance.LoginFB();
        }
    }

    

    private IEnumerator ToGameSceneFlow(){

        AudioController.PlayStartgameAudio();

        BGAnim.SetBool("StartFadeOut", true);
        buttonPanelAnim.SetBool("StartFadeOut", true);

        yield return new WaitForSeconds(2f);

        SceneManager.LoadScene("TestFPS");
    }

    public void LogoutFB(){
        UserManager.instance.LogoutFB();
        firstButtonPanel.SetActive(true);
        secondButtonPanel.SetActive(false);
        thirdButtonPanel.SetActive(false);
    }

    public void LoginFB(){
        UserManager.instance.LoginFB();
    }
}
