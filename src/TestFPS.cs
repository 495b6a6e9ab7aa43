using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// This Script shows the current frame rate.
/// </summary>
public class TestFPS : MonoBehaviour
{
    public Text fpsText;
    float updateRate = 4.0f;
    float frameCount = 0.0f;
    float dt = 0.0f;
    float fps = 0.0f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        frameCount++;
        dt += Time.deltaTime;
        if (dt > 1.0f / updateRate)
        {
            fps = frameCount / dt;
            frameCount = 0;
            dt -= 1.0f / updateRate;
        }
        fpsText.text = Mathf.Round(fps).ToString();
    }

    public void ResetScene()
    {
        SceneManager.LoadScene("TestFPS");
    }
}
