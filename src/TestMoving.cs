using UnityEngine;

/// <summary>
/// This Script for TestMoving Object - Attach with GameObject
/// </summary>
public class TestMoving : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
