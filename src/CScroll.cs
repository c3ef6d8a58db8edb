using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Horizontal pager over a row of scrolled pages one screen wide; drags follow the finger, release
/// snaps to the nearest page or flicks one page on.
/// </summary>
public class CScroll : CObject3D
{
	// constants.
	//
	private const float RETURN_SPEED_960 = 2000.0f;
	private const int TOUCHES_COUNT = 5;
	private const float DELTA_SCAN = 0.05f;
	private const float LAYER1_KOEF = 1.0f;
	/// <summary>
	/// Parallax factors: layer3 moves at half the page offset, layer2 at three quarters, layer1
	/// with the pages.
	/// </summary>
	private const float LAYER2_KOEF = 3 / 4.0f;
	private const float LAYER3_KOEF = 0.5f;

	// state.
	//
	private enum E_STATE
	{
		NONE,
		PRETOUCH, //touch exists, but scrolled not started.
		TOUCH,
	};

	// data.
	//
	CMenuScene scene;
	IScrolled[] episodes;
	CImage back;
	CTexture pixelTex;
	CScrollArrows arrows;

	// layers.
	//
	CSprite layer1, layer2, layer3;

	// runtime data.
	//
	E_STATE state;
	float startX;
	float episodeX;
	float lastX;

	/// <summary>
	/// Touch X is sampled every DELTA_SCAN seconds into touches, keeping at most TOUCHES_COUNT
	/// samples, to measure flick speed on release.
	/// </summary>
	float lastScan;
	int lastEpisode;
	int deltaEpisode;
	LinkedList<float> touches;

	// interface.
	//
	public CScroll(CMenuScene _scene, int _episode, Type scrolledType, int scrolledsCount)
	{
		// scene.
		scene = _scene;

		// first episode.
		lastEpisode = _episode;
		// A negative start episode is clamped to 0; an index past the end is not clamped here.
		if(lastEpisode < 0)
			lastEpisode = 0;

		// create episodes.
		episodes = new IScrolled[scrolledsCount];
		// scrolledType needs a constructor taking (CScroll, int), or CreateInstance throws.
		for(int i=0; i<episodes.Length; i++)
		{
			// create episode.
			episodes[i] = (IScrolled)Activator.CreateInstance(scrolledType, new object[] { this, i });

			// set position.
			episodes[i].setPositeX(i * Render.getWidth());
		}

		// touches queue.
		touches = new LinkedList<float>();

		// back image texture.
		pixelTex = new CTexture();
		pixelTex.width = 1;
		pixelTex.height = 1;
		// A 1x1 white texture scaled to full screen serves as the back plate; release destroys it.
		pixelTex.orignTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		((Texture2D)pixelTex.orignTex).SetPixel(0, 0, Color.white);
		((Texture2D)pixelTex.orignTex).Apply();

		// back image.
		back = new CImage(pixelTex);
		back.setPositeZ(5.0f);
		back.setScale2(Render.getWidth(), Render.getHeight());

		// create layer1.
		layer1 = new CSprite("@x@/country_back.bin", "@x@/country_back.png");
		layer1.setFrame(0);
		layer1.setPositeZ(2.0f);

		// create layer2.
		layer2 = new CSprite("@x@/country_back.bin", "@x@/country_back.png");
		layer2.setFrame(1);
		layer2.setPositeZ(3.0f);

		// create layer3.
		layer3 = new CSprite("@x@/country_back.bin", "@x@/country_back.png");
		layer3.setFrame(2);
		layer3.setPositeZ(4.0f);

		// create arrows.
		arrows = new CScrollArrows();
		arrows.setPositeZ(2.0f);
		checkArrows();

		// set x position.
		setPositeX(-lastEpisode * Render.getWidth());
	}

	/// <summary>
	/// Releases episodes, layers and arrows, then destroys the pixel texture this object created.
	/// </summary>
	public override void release()
	{
		// parent.
		base.release();

		// release episodes.
		for(int i=0; i<episodes.Length; i++)
			episodes[i].release();

		// object.
		back.release();
		layer1.release();
		layer2.release();
		layer3.release();
		arrows.release();

		// texture.
		UnityEngine.Object.DestroyImmediate(pixelTex.orignTex);
	}

	public CScrollArrows getArrows()
	{
		return arrows;
	}

	public virtual void draw()
	{
		// episodes.
		for(int i=0; i<episodes.Length; i++)
			episodes[i].draw();

		// back.
		drawBack();
	}

	public void drawBack()
	{
		back.draw();
		layer1.draw();
		layer2.draw();
		layer3.draw();
		arrows.draw();
	}

	public IScrolled[] getScrolleds()
	{
		return episodes;
	}

	public virtual void process()
	{
		// process episodes.
		for(int i=0; i<episodes.Length; i++)
			episodes[i].process();

		// process arrows.
		arrows.process();

		// touch.
		if(scene.isTouchEnabled())
		{
			// start touch.
			if(state == E_STATE.NONE)
			{
				// touch down.
				if(Fwk.getTouch().isDown())
				{
					// switch state.
					state = E_STATE.PRETOUCH;

					// store start position.
					startX = Fwk.getTouch().getPositeX();

					// store last position.
					lastX = startX - 1;

					// store episode position.
					episodeX = episodes[0].getPositeX();

					// reset touches.
					touches.Clear();
					// Seeds the samples with the press position, so a flick has at least one delta
					// once a later sample is added.
					touches.AddLast(0);
					touches.Last.Value = startX;

					// last scan time.
					lastScan = Timer.time;
				}

				// stop touch.
				else
				{
					// find nearest episode.
					int nearestEpisode = (int)-(getPositeX() / Render.getWidth() - 0.5f);

					// fit to bounds.
					if(nearestEpisode > episodes.Length - 1)
						nearestEpisode = episodes.Length - 1;
					// Rounds to nearest: at offset -1.6 screen widths, -(-1.6 - 0.5) = 2.1
					// truncates to page 2.
					if(nearestEpisode < 0)
						nearestEpisode = 0;

					// episode change.
					if(lastEpisode != nearestEpisode)
					{
						// episode change.
						lastEpisode = nearestEpisode;
						// A settled page change clears any pending flick, so the flick is applied
						// once from the page it started on.
						deltaEpisode = 0;
						onChangeScrolled(episodes[lastEpisode]);

						// check arrows.
						checkArrows();
					}

					// delta episode.
					nearestEpisode += deltaEpisode;

					// fit to bounds.
					if(nearestEpisode > episodes.Length - 1)
						nearestEpisode = episodes.Length - 1;
					if(nearestEpisode < 0)
						nearestEpisode = 0;

					// target position.
					float targetPositeX = -nearestEpisode * Render.getWidth();

					// correct position.
					if(episodes[0].getPositeX() != targetPositeX)
					{
						// return speed.
						float speed = Timer.delta * DB.getKoef() * RETURN_SPEED_960;

						// return.
						if(Mathf.Abs(episodes[0].getPositeX() - targetPositeX) <= speed)
							setPositeX(targetPositeX);

						// shift.
						else
						{
							// dir.
							float dir;
							// Moves toward the target by at most speed per frame; the branch above
							// lands exactly, so no overshoot.
							if(getPositeX() < targetPositeX)
								dir = 1;
							else
								dir = -1;

							// move.
							setPositeX(getPositeX() + speed * dir);
						}
					}
				}
			}

			// process touch.
			else if(state == E_STATE.TOUCH || state == E_STATE.PRETOUCH)
			{
				// touch up.
				if(Fwk.getTouch().isUp())
				{
					// switch state.
					state = E_STATE.NONE;

					// reset delta.
					deltaEpisode = 0;

					// check speed.
					if(touches.Count > 1)
					{
						// compute speed.
						float speed = 0;
						// The sum of consecutive deltas equals last minus first sample; dividing
						// by the gap count gives the mean shift per DELTA_SCAN interval.
						LinkedListNode<float> prev = touches.First, next;
						for(next = prev.Next; next != null; next = next.Next)
						{
							speed += next.Value - prev.Value;
							prev = next;
						}

						// make average.
						speed /= touches.Count - 1;
						// Scaled to screen widths so that the threshold below is 80 pixels per
						// interval at any resolution.
						speed /= Render.getWidth();

						// check speed.
						if(Mathf.Abs(speed) >= 80 / Render.getWidth())
						{
							// move left.
							if(speed > 0)
								deltaEpisode = -1;

							// move right.
							else
								deltaEpisode = 1;
						}
					}

					// reset touches.
					touches.Clear();
				}

				// rescan.
				if(Timer.time - lastScan >= DELTA_SCAN)
				{
					// correct time.
					lastScan = Timer.time - ((Timer.time - lastScan) % DELTA_SCAN);

					// add new point.
					touches.AddLast(0);

					// set touch position.
					touches.Last.Value = Fwk.getTouch().getPositeX();

					// limit count.
					if(touches.Count > TOUCHES_COUNT)
						touches.RemoveFirst();
				}

				// process touch.
				if(lastX != Fwk.getTouch().getPositeX())
				{
					// store last position.
					lastX = Fwk.getTouch().getPositeX();

					// real touch.
					if(state == E_STATE.TOUCH)
					{
						// compute position.
						float positeX = lastX - startX + episodeX;

						// bounds.
						float minX = -(episodes.Length - 0.5f) * Render.getWidth();
						// Dragging may overrun either end by up to half a screen, kept 1 pixel
						// inside so the snap still rounds to the end page.
						float maxX = Render.getHalfWidth();

						// fit to bounds.
						if(positeX < minX + 1)
							positeX = minX + 1;
						else if(positeX > maxX - 1)
							positeX = maxX - 1;

						// move episodes.
						setPositeX(positeX);
					}

					// pretouch.
					else if(state == E_STATE.PRETOUCH)
					{
						// check length.
						if(Mathf.Abs(lastX - startX) >= Platform.getFingerSize() / 2)
							state = E_STATE.TOUCH;
					}
				}
			}
		}
	}

	public CMenuScene getScene()
	{
		return scene;
	}

	public virtual bool isTouchEnabled()
	{
		// Children may react to touches only until a drag starts; after the finger passes half a
		// finger size the pager owns the touch.
		return scene.isTouchEnabled() && (state == E_STATE.NONE || state == E_STATE.PRETOUCH);
	}

	public int getCurScrolled()
	{
		return lastEpisode;
	}

	public void resetScroll()
	{
		// release state.
		state = E_STATE.NONE;

		// reset delta.
		deltaEpisode = 0;

		// arrows.
		arrows.hideNow();
	}

	// events.
	//
	protected override void onChangePosite(ref Vector3 newPosite)
	{
		// parent.
		base.onChangePosite(ref newPosite);

		// episodes.
		for(int i=0; i<episodes.Length; i++)
			episodes[i].setPositeX(i * Render.getWidth() + newPosite.x);

		// layers.
		layer1.setPositeX(newPosite.x * LAYER1_KOEF);
		// Parallax: layer2 at 0.75 and layer3 at 0.5 of the page offset.
		layer2.setPositeX(newPosite.x * LAYER2_KOEF);
		layer3.setPositeX(newPosite.x * LAYER3_KOEF);
	}

	protected virtual void onChangeScrolled(IScrolled scrolled)
	{
	}

	// private.
	//
	private void checkArrows()
	{
		if(lastEpisode == 0)
			arrows.setActiveds(false, true);
		else if(lastEpisode == episodes.Length - 1)
			arrows.setActiveds(true, false);
		else
			arrows.setActiveds(true, true);
	}
};
