/*
 * A Unity component that calls the banner manager's resume handler whenever the app comes back
 * from pause.
 */
using UnityEngine;

public class DPBannerResumerCom : MonoBehaviour {
	public CDPBannerMgr bannerMgr;

	private void Start() {

	}

	private void Update() {

	}

	private void OnApplicationPause(bool pause) {
		if (pause == false) {
			if (bannerMgr != null) {
				bannerMgr._onApplicationResume();
			}
		}
	}
}
