using UnityEngine;

// Start of the game
// add to the root object of the scene
public class ComStart : MonoBehaviour {

	void Awake () {
		Fwk.startInit( typeof(CGame), typeof(CUserConfig) );
	}

}
