using UnityEngine;

/// <summary>
/// Loads the scene at build index 1 as soon as this starts.
/// </summary>
public class StartApp : MonoBehaviour {
	// Use this for initialization
	void Start () {
        Application.LoadLevel(1);
	}
}
