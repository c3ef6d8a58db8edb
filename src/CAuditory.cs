/*
 * Draws a crowd in a stadium: a banner, a sky and 21 chair rows, each seated with randomly chosen
 * viewer sprites. It animates the crowd for reactions that the inherited event queue passes in
 * through reactionNow and reactionOff. The constructor builds the chairs before calling recreate,
 * because recreate lays the humans out from the chair sprites' sizes. Each process call advances
 * all sprites, runs the wave, steps every human's idle or reaction animation cycle, and fades the
 * reaction sound after reactionOff. onChangePosite places every sprite from the object's position
 * plus each human's delta and waveZ.
 */
using UnityEngine;
public class CAuditory : CAuditoryEvents
{
	/// <summary>
	/// One seat row: its sprite, a y offset, and the humans seated on it. Entries of humans are
	/// null where recreate left a seat empty.
	/// </summary>
	private class CChair
	{
		public		CSprite						sprite;
		public		Vector3						delta;
		public		CHuman[]					humans;
	};
	/// <summary>
	/// delta is the offset from the auditory position set by recreate, and waveZ is an extra z lift
	/// used only while a wave runs. viewerIndex selects the CAuditoryData viewers entry that
	/// supplies the sprite and animations. In STAY, leftTime counts down before runAnim plays once,
	/// and runMinTime and runMaxTime bound the next countdown.
	/// </summary>
	private class CHuman
	{
		public		CSprite						sprite;
		public		Vector3						delta;
		public		float						waveZ;
		public		int							viewerIndex;

		public		float						leftTime;
		public		int							runAnim;
		public		float						runMinTime;
		public		float						runMaxTime;
		public		E_HUMAN_STATE				state;
	};
	/// <summary>
	/// STAY waits out leftTime, and RUN_ANIM plays runAnim to its end. WAVE marks a human taking
	/// part in a running wave until its phase window has passed.
	/// </summary>
	private enum E_HUMAN_STATE
	{
		STAY,
		RUN_ANIM,
		WAVE,
	};
	/// <summary>
	/// NONE lets reactionNow accept a new reaction, while REACTION and WAVE make it refuse.
	/// reactionNow never assigns VUVUZEL.
	/// </summary>
	private enum			E_STATE {NONE, REACTION, WAVE, VUVUZEL};

	/// <summary>
	/// WAVE_SPEED is in radians per second, so a human's wave window of PI radians lasts one
	/// second. HORIZONTAL_KOEF turns x distance into phase delay: 300 units of x delay a human by
	/// PI, which is one second.
	/// </summary>
	private const float		WAVE_SPEED = Mathf.PI;
	private const float		HORIZONTAL_KOEF = 300.0f / Mathf.PI;
	private const float		VERTECAL_KOEF_960 = 10.0f;
	/// <summary>
	/// While fading, the volume drops by this much per second, so a sound at volume 1 fades out in
	/// one second.
	/// </summary>
	private const float		SILENCE_SPEED = 1.0f;

	private	CSprite			banner;
	private	CChair[]		chairs;
	private	CSky			sky;
	private	E_STATE			state;
	private	CSound			reactionSound;
	private	bool			silenceSound;
	private	bool			pause;
	/// <summary>
	/// Shared wave phase in radians. reactionNow starts it at -PI/2, so a human needs a row offset
	/// of PI/2 (6 × 15°) at x offset 0 to rise at once.
	/// </summary>
	private	float			angle;
	private	bool			waveFromTop;
	private	bool			waveFromRight;
	/// <summary>
	/// Becomes true once any human has been inside its wave window. Until then the wave cannot be
	/// ended by the all-outside check in process.
	/// </summary>
	private	bool			waveFix;
	public CAuditory(CLevel _level, string dataName) :
		base(_level, dataName)
	{
		banner = new CSprite(getData<CAuditoryData>().spriteName, getData<CAuditoryData>().texName);
		banner.setGraphics(getLevel().getFrontGraphics());
		banner.setFrame(1);
		sky = new CSky(getLevel());

		// Twenty-one rows. The wave groups them by i / 3 into 7 groups of three.
		chairs = new CChair[21];
		for (int i = 0; i < chairs.Length; ++i)
		{
			chairs[i] = new CChair();
			chairs[i].sprite = new CSprite(getData<CAuditoryData>().spriteName, getData<CAuditoryData>().texName);
			chairs[i].sprite.setFrame(2 + i);
			chairs[i].sprite.setGraphics(getLevel().getFrontGraphics());
			// Same (i + 1) * 0.02 y step that onChangePosite applies to the chair sprite.
			chairs[i].delta.y = (i + 1) * 0.02f;
		}
		// Seat fill ratio cycles with the level: curLevel % 10 maps levels 0..9 to 0.5..0.95. For
		// example, level 13 gives 0.5 + 3 / 20 = 0.65.
		float koef = 0.5f + ((float)getLevel().getGame().getStore().getCurLevel() % 10) / 20.0f;
		recreate(koef);
		state = E_STATE.NONE;

		setGraphics(getLevel().getPlainGraphics());
		setPositeZ(DB.LAYER_PODIUM);
		// reactionSound is still null here, so this only leaves state at NONE.
		reactionOff();
	}
	public override void release()
	{
		// The isReleased check makes repeated calls harmless. Empty seats are null and are
		// skipped.
		if (!isReleased())
		{
			base.release();
			banner.release();
			sky.release();
			for (int i = 0; i < chairs.Length; ++i)
			{
				chairs[i].sprite.release();
				for (int j = 0; j < chairs[i].humans.Length; ++j)
				{
					if (chairs[i].humans[j] != null)
						chairs[i].humans[j].sprite.release();
				}
			}
			if (reactionSound != null)
				reactionSound.stop();
		}
	}

	public override void draw()
	{
		base.draw();
		// Draw order is banner, sky, then rows from index 0 upward, with each chair drawn before
		// its humans.
		banner.draw();
		sky.draw();
		for (int i = 0; i < chairs.Length; ++i)
		{
			chairs[i].sprite.draw();
			for (int j = 0; j < chairs[i].humans.Length; ++j)
			{
				if (chairs[i].humans[j] != null)
					chairs[i].humans[j].sprite.draw();
			}
		}
	}
	public override void process()
	{
		base.process();
		banner.process();
		sky.process();
		for (int i = 0; i < chairs.Length; ++i)
		{
			chairs[i].sprite.process();
			for (int j = 0; j < chairs[i].humans.Length; ++j)
			{
				if (chairs[i].humans[j] != null)
					chairs[i].humans[j].sprite.process();
			}
		}

		// One wave step. Each human's phase a is the shared angle plus a row-group lead minus a
		// horizontal delay. The human lifts while a lies in [0, PI).
		if (state == E_STATE.WAVE)
		{
			bool end = true;
			angle += WAVE_SPEED * Timer.delta;
			float a;
			float delta = 15.0f * Mathf.Deg2Rad;
			for (int i = 0; i < chairs.Length; ++i)
			{
				for (int j = 0; j < chairs[i].humans.Length; ++j)
				{
					if (chairs[i].humans[j] != null)
					{
						// With waveFromTop, group g = i / 3 gets a lead of g × 15°, so
						// higher-index groups rise first. Otherwise the order is reversed; for
						// example, row 0 gets (7 − 0 − 1) × 15° = 90°.
						if (waveFromTop)
							a = angle + (i / 3) * delta;
						else
							a = angle + (chairs.Length / 3 - i / 3 - 1) * delta;
						// From the right, x is measured back from the banner's right edge. For
						// example, a human at delta.x 150 from the left is delayed by 150 / (300 /
						// PI) = PI/2, half a second behind one at x 0.
						if (waveFromRight)
							a -= (banner.getSizeX() - chairs[i].humans[j].delta.x) / HORIZONTAL_KOEF;
						else
							a -= chairs[i].humans[j].delta.x / HORIZONTAL_KOEF;
						if (a >= 0.0f && a < WAVE_SPEED)
						{
							// The lift follows sin(a): it peaks at VERTECAL_KOEF_960 ×
							// DB.getKoef() when a = PI/2 and returns to 0. The wave animation is
							// restarted only if it is not already playing.
							chairs[i].humans[j].waveZ = VERTECAL_KOEF_960 * DB.getKoef() * Mathf.Sin(a);
							if (chairs[i].humans[j].sprite.getCurAnim() != getData<CAuditoryData>().viewers[chairs[i].humans[j].viewerIndex].waveAnim)
							{
								chairs[i].humans[j].sprite.setAnim(getData<CAuditoryData>().viewers[chairs[i].humans[j].viewerIndex].waveAnim);
								chairs[i].humans[j].sprite.playAnim(true);
							}
							end = false;
							waveFix = true;
						}
						else if (chairs[i].humans[j].state == E_HUMAN_STATE.WAVE && chairs[i].humans[j].sprite.getCurAnim() == getData<CAuditoryData>().viewers[chairs[i].humans[j].viewerIndex].waveAnim)
						{
							// Reached by a human still in WAVE state, showing the wave animation,
							// whose phase has left the window. It returns to the stay loop.
							chairs[i].humans[j].waveZ = 0.0f;
							chairs[i].humans[j].sprite.setAnim(getData<CAuditoryData>().viewers[chairs[i].humans[j].viewerIndex].stayAnim);
							chairs[i].humans[j].sprite.playAnim(true);
							chairs[i].humans[j].state = E_HUMAN_STATE.STAY;

							chairs[i].humans[j].runAnim = getData<CAuditoryData>().viewers[chairs[i].humans[j].viewerIndex].stayRandomAnim;
							chairs[i].humans[j].runMinTime = getData<CAuditoryData>().minStayAnimTime;
							chairs[i].humans[j].runMaxTime = getData<CAuditoryData>().maxStayAnimTime;
							// The first delay is drawn from 0 rather than from runMinTime, so
							// humans leaving the wave together do not restart their idle
							// animations in step.
							chairs[i].humans[j].leftTime = Rand.getFloat(0.0f, chairs[i].humans[j].runMaxTime);
						}
					}
				}
			}
			// end stays true only when nobody was inside a window this frame. Also requiring
			// waveFix stops the early frames, when every phase is still negative, from ending the
			// wave.
			if (end && waveFix)
			{
				for (int i = 0; i < chairs.Length; ++i)
				{
					for (int j = 0; j < chairs[i].humans.Length; ++j)
					{
						if (chairs[i].humans[j] != null)
							chairs[i].humans[j].waveZ = 0.0f;
					}
				}
				state = E_STATE.NONE;
			}
			// Reapplies the position so that the changed waveZ, which onChangePosite adds to each
			// human's z, reaches the sprites.
			repeatPosite();
		}

		for (int i = 0; i < chairs.Length; ++i)
		{
			for (int j = 0; j < chairs[i].humans.Length; ++j)
			{
				if (chairs[i].humans[j] != null)
				{
					if (chairs[i].humans[j].state == E_HUMAN_STATE.STAY)
					{
						// STAY counts leftTime down, then plays runAnim once, unlooped, and
						// switches to RUN_ANIM.
						chairs[i].humans[j].leftTime -= Timer.delta;
						if (chairs[i].humans[j].leftTime <= 0.0f)
						{
							chairs[i].humans[j].sprite.setAnim(chairs[i].humans[j].runAnim);
							chairs[i].humans[j].sprite.playAnim();
							chairs[i].humans[j].state = E_HUMAN_STATE.RUN_ANIM;
						}
					}
					else if (chairs[i].humans[j].state == E_HUMAN_STATE.RUN_ANIM && chairs[i].humans[j].sprite.isAnimEnded())
					{
						// When the one-shot animation ends, the human goes back to the looping
						// stay animation.
						chairs[i].humans[j].sprite.setAnim(getData<CAuditoryData>().viewers[chairs[i].humans[j].viewerIndex].stayAnim);
						chairs[i].humans[j].sprite.playAnim(true);
						chairs[i].humans[j].state = E_HUMAN_STATE.STAY;
						
						// During REACTION the happy or sorrow animation set by reactionNow is
						// kept, so it repeats after every countdown. Otherwise the idle random
						// animation and stay timings are restored.
						if (state != E_STATE.REACTION)
						{
							chairs[i].humans[j].runAnim = getData<CAuditoryData>().viewers[chairs[i].humans[j].viewerIndex].stayRandomAnim;
							chairs[i].humans[j].runMinTime = getData<CAuditoryData>().minStayAnimTime;
							chairs[i].humans[j].runMaxTime = getData<CAuditoryData>().maxStayAnimTime;
						}
						chairs[i].humans[j].leftTime = Rand.getFloat(chairs[i].humans[j].runMinTime, chairs[i].humans[j].runMaxTime);
					}
				}
			}
		}
		// Set by reactionOff. When the volume reaches 0, the sound is stopped and dropped, which
		// ends the fade.
		if (silenceSound)
		{
			reactionSound.setVolume(reactionSound.getVolume() - Timer.delta * SILENCE_SPEED);
			if (reactionSound.getVolume() <= 0.0f)
			{
				reactionSound.stop();
				reactionSound = null;
				silenceSound = false;
			}
		}
	}
	public override E_PARTY getType()
	{
		return E_PARTY.SINGLETON;
	}
	public override void pauseOn()
	{
		base.pauseOn();
		// The pause flag ignores repeated calls. Only looped sounds are paused, and reactionNow
		// also checks the flag for sounds started during a pause.
		if (!pause)
		{
			pause = true;
			if (reactionSound != null && reactionSound.isLooped())
				reactionSound.pause();
		}
	}
	public override void pauseOff()
	{
		base.pauseOff();
		if (pause)
		{
			pause = false;
			if (reactionSound != null)
				reactionSound.resume();
		}
	}
	public override Vector3 getSize()
	{
		// sky is null until the constructor creates it, so earlier calls get the plain base size.
		// Otherwise the height runs from the base's minimum y to the sky's top.
		if (sky != null)
		{
			return new Vector3(base.getSize().x, sky.getMaxY() - base.getMin().y, base.getSize().z);
		}
		return base.getSize();
	}
	public override bool isPausable()
	{
		return false;
	}
	protected override void onChangePosite(ref Vector3 posite)
	{
		base.onChangePosite(ref posite);
		banner.setPosite2(posite);
		for (int i = 0; i < chairs.Length; ++i)
		{
			// Chairs step 0.02 in y per row. recreate gives humans i × 0.02 + 0.01, which places
			// row i's humans between chair i − 1 and chair i.
			chairs[i].sprite.setPosite(posite.x, posite.y + (i + 1) * 0.02f, posite.z);
			for (int j = 0; j < chairs[i].humans.Length; ++j)
			{
				if (chairs[i].humans[j] != null)
					chairs[i].humans[j].sprite.setPosite(posite.x + chairs[i].humans[j].delta.x,
											posite.y + chairs[i].humans[j].delta.y,
											posite.z + chairs[i].humans[j].delta.z + chairs[i].humans[j].waveZ);
			}
			// The sky sits 0.03 behind the auditory in z.
			sky.setPosite(posite.x, posite.y, posite.z - 0.03f);
		}
	}
	protected override void reactionOff()
	{
		// A running wave is left to finish on its own, and a playing reaction sound is faded
		// rather than stopped.
		if (state != E_STATE.WAVE)
			state = E_STATE.NONE;
		if (reactionSound != null)
			silenceSound = true;
	}
	protected override bool reactionNow(E_REACTION r)
	{
		// Returns false while a reaction or wave is running, which makes the queue in
		// CAuditoryEvents keep the event waiting. Returns true when the reaction is accepted.
		if (state == E_STATE.NONE)
		{
			if (reactionSound != null)
				reactionSound.stop();
			// VUVUZEL only swaps the sound. state stays NONE, so the next queued reaction can
			// start at once and stop this sound.
			if (r == E_REACTION.VUVUZEL)
			{
				reactionSound = Fwk.getSndMgr().loopSound(DB.AUDITORY_VUVUZEL_SND);
				silenceSound = false;
			}
			else if (r == E_REACTION.WAVE || (r == E_REACTION.VERY_GOOD && Rand.getFloat(0.0f, 1.0f) <= 0.2f))
			{
				// WAVE always starts a wave. VERY_GOOD starts one with a 20 % chance in place of
				// the smile reaction. Every human is marked WAVE so the wave step can return each
				// one to STAY after its window.
				state = E_STATE.WAVE;
				waveFix = false;
				angle = -Mathf.PI / 2.0f;
				waveFromTop = Rand.getBool();
				waveFromRight = Rand.getBool();
				for (int i = 0; i < chairs.Length; ++i)
				{
					for (int j = 0; j < chairs[i].humans.Length; ++j)
					{
						if (chairs[i].humans[j] != null)
							chairs[i].humans[j].state = E_HUMAN_STATE.WAVE;
					}
				}
			}
			else
			{
				state = E_STATE.REACTION;
				float p;
				// p is the share of humans that react: all of them for VERY_GOOD and VERY_BAD, and
				// about half for GOOD and BAD.
				if (r == E_REACTION.VERY_GOOD || r == E_REACTION.VERY_BAD)
					p = 1.0f;
				else
					p = 0.5f;

				
				if (r == E_REACTION.VERY_GOOD || r == E_REACTION.GOOD)
					reactionSound = Fwk.getSndMgr().loopSound(DB.AUDITORY_GOOD_SND);
				else
					reactionSound = Fwk.getSndMgr().loopSound(DB.AUDITORY_BAD_SND);
				
				silenceSound = false;

				for (int i = 0; i < chairs.Length; ++i)
				{
					for (int j = 0; j < chairs[i].humans.Length; ++j)
					{
						if (chairs[i].humans[j] != null)
						{
							// Chosen humans get a fresh STAY countdown using the smile timings, so
							// they play the happy or sorrow animation when it expires. Sorrow uses
							// the smile timings as well.
							if (p >= Rand.getFloat(0.0f, 1.0f))
							{
								if (r == E_REACTION.VERY_GOOD || r == E_REACTION.GOOD)
								{
									chairs[i].humans[j].runAnim = getData<CAuditoryData>().viewers[chairs[i].humans[j].viewerIndex].happyAnim;
									chairs[i].humans[j].runMinTime = getData<CAuditoryData>().minSmileAnimTime;
									chairs[i].humans[j].runMaxTime = getData<CAuditoryData>().maxSmileAnimTime;					
								}
								else
								{
									chairs[i].humans[j].runAnim = getData<CAuditoryData>().viewers[chairs[i].humans[j].viewerIndex].sorrowAnim;
									chairs[i].humans[j].runMinTime = getData<CAuditoryData>().minSmileAnimTime;
									chairs[i].humans[j].runMaxTime = getData<CAuditoryData>().maxSmileAnimTime;
								}
								chairs[i].humans[j].leftTime = Rand.getFloat(chairs[i].humans[j].runMinTime, chairs[i].humans[j].runMaxTime);
								chairs[i].humans[j].state = E_HUMAN_STATE.STAY;
							}
						}
					}
				}
			}
			// A looped sound started while paused is paused at once, matching pauseOn.
			if (pause && reactionSound != null && reactionSound.isLooped())
				reactionSound.pause();
			return true;
		}
		return false;
	}
	private void recreate(float percent)
	{
		// Human sprites from an earlier layout are released first.
		for (int i = 0; i < chairs.Length; ++i)
		{
			if (chairs[i].humans != null)
			{
				for (int j = 0; j < chairs[i].humans.Length; ++j)
				{
					if (chairs[i].humans[j] != null)
						chairs[i].humans[j].sprite.release();
				}
			}
		}
		// A fifth of the average width of the first three chairs, so a chair of that average width
		// seats five humans. Wider or narrower rows seat proportionally more or fewer.
		float minHumanSize = (chairs[0].sprite.getSizeX() + chairs[1].sprite.getSizeX() + chairs[2].sprite.getSizeX()) / (3.0f * 5.0f);
		for (int i = 0; i < chairs.Length; ++i)
		{
			chairs[i].humans = new CHuman[(int)(chairs[i].sprite.getSizeX() / minHumanSize)];
			float humansSizeX = 0;
			for (int j = 0; j < chairs[i].humans.Length; ++j)
			{
				chairs[i].humans[j] = new CHuman();
				chairs[i].humans[j].viewerIndex = (int)Rand.getUInt(getData<CAuditoryData>().viewers.Length);
				chairs[i].humans[j].sprite = new CSprite(getData<CAuditoryData>().viewers[chairs[i].humans[j].viewerIndex].spriteName,
											getData<CAuditoryData>().viewers[chairs[i].humans[j].viewerIndex].texName);
				chairs[i].humans[j].sprite.setGraphics(getLevel().getFrontGraphics());
				chairs[i].humans[j].sprite.setAnim(getData<CAuditoryData>().viewers[chairs[i].humans[j].viewerIndex].stayAnim);
				humansSizeX += chairs[i].humans[j].sprite.getSizeX();
			}
			// Equal gaps: a chair 500 wide with four humans 100 wide leaves 100 spare, giving gaps
			// of 100 / 5 = 20. The centres then fall at 70, 190, 310 and 430 from the chair's left
			// edge.
			float delta = (chairs[i].sprite.getSizeX() - humansSizeX) / (chairs[i].humans.Length + 1);
			float curX = 0.0f;
			for (int j = 0; j < chairs[i].humans.Length; ++j)
			{
				curX += delta + chairs[i].humans[j].sprite.getSizeX() / 2;
				chairs[i].humans[j].delta.x = curX + chairs[i].sprite.getMinX();
				chairs[i].humans[j].delta.z = chairs[i].sprite.getMinY();
				chairs[i].humans[j].delta.y = i * 0.02f + 0.01f;
				curX += chairs[i].humans[j].sprite.getSizeX() / 2;
			}
			for (int j = 0; j < chairs[i].humans.Length; ++j)
			{
				chairs[i].humans[j].sprite.setAnim(getData<CAuditoryData>().viewers[chairs[i].humans[j].viewerIndex].stayAnim);
				chairs[i].humans[j].sprite.setAnimFrame(0);
				// A seat is emptied when its human would lie wholly left of 0 or wholly right of
				// Render.getWidth(), or when a random draw is at least percent. About percent of
				// the on-screen seats stay filled.
				if (chairs[i].humans[j].delta.x + chairs[i].humans[j].sprite.getMaxX() < 0.0f ||
					chairs[i].humans[j].delta.x + chairs[i].humans[j].sprite.getMinX() > Render.getWidth() ||
					percent <= Rand.getFloat(0.0f, 1.0f))
				{
					chairs[i].humans[j].sprite.release();
					chairs[i].humans[j] = null;
				}
			}
		}
		for (int i = 0; i < chairs.Length; ++i)
		{
			for (int j = 0; j < chairs[i].humans.Length; ++j)
			{
				if (chairs[i].humans[j] != null)
				{
					chairs[i].humans[j].sprite.setAnim(getData<CAuditoryData>().viewers[chairs[i].humans[j].viewerIndex].stayAnim);
					chairs[i].humans[j].sprite.playAnim(true);
					// Initial countdowns are spread over 0..maxStayAnimTime, so the idle
					// animations do not all fire together.
					chairs[i].humans[j].leftTime = Rand.getFloat(0.0f, getData<CAuditoryData>().maxStayAnimTime);
					chairs[i].humans[j].runAnim = getData<CAuditoryData>().viewers[chairs[i].humans[j].viewerIndex].stayRandomAnim;
					chairs[i].humans[j].state = E_HUMAN_STATE.STAY;
				}
			}
		}
	}
};
