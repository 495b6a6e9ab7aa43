using UnityEngine;

public class HeartBeatEvent : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Plays the level heartbeat cue; public so it can be called as an event from outside this
    /// script.
    /// </summary>
    public void HeartBeatSound() {
        AudioController.PlayHeartBeatLevel01();
    }
}
