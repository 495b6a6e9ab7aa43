// Stand-in for the animation clips, which are the scene's assets: while allPart's MovingStyle is
// set, a monster moves along its local up (toward the character) at a steady pace times
// allPart.speed; on the frog it fires the animation event Moving once a second instead; on the
// character it fires HeartBeatSound once a second.
using UnityEngine;

public class ClipPlayer : MonoBehaviour
{
    // Units a second at speed 1: a monster reaches the character in about six seconds.
    public const float Pace = 4.25f;

    public Animator allPart;
    public Frog frog;
    public HeartBeatEvent heartBeat;
    float clock;

    void Update()
    {
        if (heartBeat != null)
        {
            if (Tick(1)) heartBeat.HeartBeatSound();
            return;
        }
        if (allPart.GetInteger("MovingStyle") == 0) return;
        if (frog != null)
        {
            if (Tick(allPart.speed)) frog.Moving();
            return;
        }
        transform.position += transform.rotation * Vector3.up * (Pace * allPart.speed * Time.deltaTime);
    }

    bool Tick(float speed)
    {
        clock += Time.deltaTime * speed;
        if (clock < 1) return false;
        clock -= 1;
        return true;
    }
}
