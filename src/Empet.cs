using UnityEngine;

/// <summary>
/// Component with no behaviour.
/// </summary>
public class Empet : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }
}
