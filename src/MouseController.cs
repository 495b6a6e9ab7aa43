/*
 * Drives a cutting cursor. While the left mouse button is held, the cursor follows the pointer,
 * shows a trail and passes trigger hits on tagged monster parts to the owning MonsterController. A
 * timer counts how long the button is held and calls GameManager.AddBonus each time it reaches
 * QUICKTIME_DURATION. Releasing the button also resets the timer and calls AddBonus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MouseController : MonoBehaviour
{
    TrailRenderer cutTrail;
    bool isCutting;
    bool isShowTrail;
    float currentQuickTimeDuration;

    void Start()
    {
        cutTrail = this.gameObject.GetComponent<TrailRenderer>();
        isShowTrail = true;
        cutTrail.emitting = false;
    }

    void Update()
    {
        MoveFollowMouse();
        CheckQuickTime();
        if(Input.GetMouseButtonDown(0))
        {
            StartCut();
        }
        if(Input.GetMouseButtonUp(0))
        {
            StopCut();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(isCutting)
        {
            if (other.CompareTag("Krasue_Head"))
            {
                // Head colliders sit two levels below the object holding MonsterController, and
                // heart colliders sit four levels below. Boss and frog colliders are on that
                // object itself.
                other.transform.parent.parent.GetComponent<MonsterController>().GetHit(GameConstant.ATTACK_BODY_DMG);
            }
            else if (other.CompareTag("Krasue_Heart"))
            {
                other.transform.parent.parent.parent.parent.GetComponent<MonsterController>().GetHit(GameConstant.ATTACK_HEART_DMG);
            }
            else if (other.CompareTag("Krasue_Boss"))
            {
                other.transform.GetComponent<MonsterController>().GetHit(GameConstant.ATTACK_BODY_DMG);
            }
            else if (other.CompareTag("Frog"))
            {
                other.transform.GetComponent<MonsterController>().GetHit(GameConstant.ATTACK_BODY_DMG);
            }
        }
    }

    public void SetShowTrail(bool value)
    {
        isShowTrail = value;
    }

    public void SetTrailLife(float value)
    {
        cutTrail.time = value;
    }

    void MoveFollowMouse()
    {
        if (isCutting)
        {
            // The z of 26 is the distance in front of the camera used for the conversion. The
            // cursor is then placed at a fixed z of -0.2.
            Vector3 mouseCursorPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 26f));
            transform.position = new Vector3(mouseCursorPos.x, mouseCursorPos.y, -0.2f);
            if (!cutTrail.emitting)
            {
                // Emission is turned on one frame later from the value of isCutting at that time,
                // so a release within that frame leaves the trail off.
                StartCoroutine("ShowTrail");
            }
        }
    }

    void StartCut()
    {
        // With SetShowTrail(false), a press starts no cut, but a cut already in progress carries
        // on.
        if (isShowTrail)
        {
            isCutting = true;
        }
    }

    void StopCut()
    {
        isCutting = false;
        cutTrail.emitting = false;
        CalculateQuickTime();
    }

    IEnumerator ShowTrail()
    {
        yield return null; // wait 1 frame
        cutTrail.emitting = isCutting;
    }

    void CheckQuickTime()
    {
        if(isCutting)
        {
            // The time held is counted only until the duration is reached. Then the counter is
            // reset and a bonus is given, so a long hold gives one bonus per full duration.
            if(currentQuickTimeDuration >= GameConstant.QUICKTIME_DURATION)
            {
                CalculateQuickTime();
            }
            else
            {
                currentQuickTimeDuration += Time.deltaTime;
            }
        }
    }

    void CalculateQuickTime()
    {
        currentQuickTimeDuration = 0f;
        GameManager.instance.AddBonus();
    }
}
