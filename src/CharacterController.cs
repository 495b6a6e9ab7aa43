using Lean.Pool;
using UnityEngine;
using static GameConstant;

/// <summary>
/// Empty component.
/// </summary>
public class CharacterController : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }
}
