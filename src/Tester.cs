/*
 * Debug component that loads the language data in Awake, then draws the same fixed text six times
 * on every GUI pass with GUILayout.
 */
using UnityEngine;
using System.Text;

public class Tester : MonoBehaviour {

    Rect rectTeste;
    StringBuilder str;

	// Use this for initialization
	void Awake () {

		//making a teste for the language.
		MainGame.loadLanguages();
		
		rectTeste = new Rect(0, 0, 200, 30);
		str = new StringBuilder("hello world");
        
	}



    void OnGUI() {

        // OnGUI can run several times per frame, and the labels are laid out again on each call.
        GUILayout.Label(str.ToString());
        GUILayout.Label(str.ToString());
        GUILayout.Label(str.ToString());
        GUILayout.Label(str.ToString());
        GUILayout.Label(str.ToString());
        GUILayout.Label(str.ToString());
    }

}
