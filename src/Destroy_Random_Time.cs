/*
 * Destroys its game object after a random delay between minTime and maxTime seconds, chosen once.
 */
using UnityEngine;

public class Destroy_Random_Time : MonoBehaviour
{
    public float minTime;

    public float maxTime;

    float destroyTime;

    // Use this for initialization
    void Start()
    {
        destroyTime = UnityEngine.Random.Range(minTime, maxTime);
        Destroy(gameObject, destroyTime);
    }
}
