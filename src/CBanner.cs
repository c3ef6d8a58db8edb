using UnityEngine;

/// <summary>
/// The promo banner that CDPBannerMgr drives: draws the banner image in front of the scenes, takes
/// the taps on it for the manager and reports shows and clicks to the collector.
/// </summary>
public class CBanner : IDPBanner, ITouched
{
	private const float BANNER_Z = -20f;

	private CGame game;
	private CDPBannerMgr mgr;
	private CImage image;
	private Vector2 imageSize;
	private Vector2 posite;
	private float alpha = 1f;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CBanner(CGame _game)
	{
		game = _game;
	}

	public void onUse(CDPBannerMgr _mgr)
	{
		mgr = _mgr;
		Fwk.getTouch().reg(this);
	}

	public void release()
	{
		Fwk.getTouch().unreg(this);
		freeImage();
	}

	public void onDebug(string text)
	{
		Fwk.debugle("banner: " + text);
	}

	public void onError(string text)
	{
		Fwk.error("banner: " + text);
	}

	/// <summary>
	/// A new banner image; the texture is the manager's, the image fills its lower-left corner.
	/// </summary>
	public void onReinit(Texture2D tex, Vector2 size)
	{
		freeImage();
		imageSize = size;
		image = new CImage(new CTexture(tex, false));
		image.setPosite(posite.x, posite.y, BANNER_Z);
		image.setAlpha(alpha);
	}

	public void setPosite2(Vector2 _posite)
	{
		posite = _posite;
		if (image != null)
			image.setPosite2(posite);
	}

	public Vector2 getPosite2()
	{
		return posite;
	}

	public void setAlpha(float _alpha)
	{
		alpha = _alpha;
		if (image != null)
			image.setAlpha(alpha);
	}

	public void process()
	{
	}

	public void draw()
	{
		if (image != null)
			image.draw();
	}

	public void onShow()
	{
		game.getCollector().onBannerShow();
	}

	public void onHide()
	{
	}

	public void onClick()
	{
		game.getCollector().onBannerClick();
	}

	public string getRequestAddress()
	{
		return Config.getUserConfig().bannerRequestAddress;
	}

	public string getSavePath()
	{
		return Platform.getSavePath();
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////
	// ITouched: a shown banner takes the taps on it, in front of the scene's buttons.

	public bool isTouchEnabled()
	{
		return image != null && mgr.isBannerShow();
	}

	public bool isTouchSelected(Vector2 touchPosite)
	{
		return touchPosite.x >= posite.x && touchPosite.x < posite.x + imageSize.x &&
		       touchPosite.y >= posite.y && touchPosite.y < posite.y + imageSize.y;
	}

	public Vector2 getTouchCenter()
	{
		return posite + imageSize / 2f;
	}

	public float getTouchZ()
	{
		return 1f;
	}

	public void onTouchBegin(Vector2 touchPosite)
	{
		mgr.onSuccessClick(touchPosite);
	}

	public void onTouchMove(Vector2 touchPosite)
	{
	}

	public void onTouchEnd(Vector2 touchPosite)
	{
	}

	public void onTouchSuccess()
	{
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	private void freeImage()
	{
		if (image != null) {
			image.release();
			image = null;
		}
	}
} // CBanner
