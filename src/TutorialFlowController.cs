/*
 * Advances the tutorial one step per call, setting the animator's TutorialStep and playing a
 * click; reaching step 4 starts the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialFlowController : MonoBehaviour
{
    public int stepNum;
    public Animator TutorialAnim;
    // Start is called before the first frame update
    void Start()
    {

    }

    public void ToNextStep()
    {
        stepNum += 1;
        TutorialAnim.SetInteger("TutorialStep", stepNum);
        AudioController.PlayClickButtonAudio();
        if (stepNum == 4)
        {
            GameManager.instance.StartGame();
        }
    }
}
