using UnityEngine;

/// <summary>
/// The game's side of a banner driven by CDPBannerMgr: it draws the image and answers the events.
/// </summary>
public interface IDPBanner {
	void onUse(CDPBannerMgr mgr);
	void release();
	void onDebug(string text);
	void onError(string text);
	void onReinit(Texture2D tex, Vector2 size);
	void setPosite2(Vector2 posite);
	Vector2 getPosite2();
	void setAlpha(float alpha);
	void process();
	void draw();
	void onShow();
	void onHide();
	void onClick();
	string getRequestAddress();
	string getSavePath();
}
