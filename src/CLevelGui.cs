/*
 * Builds and runs the interface of a match: the top-right buttons, the gold, lives and wave
 * counters, the towers and bonuses bars, and one modal panel at a time. process refreshes the
 * counters, runs the sub-parts and opens the end panel once when the level stops playing. draw
 * renders them, with the panel over a dark layer. Button presses come back through onAction by
 * action id. The panel fields are filled by openPanel and freed by closePanel, which release also
 * calls.
 */
using UnityEngine;

/// <summary>
/// Level interface: gold, lives and wave, the pause, speed and next-wave buttons, the towers and
/// bonuses bars, the pause panel and the panel at the end of a match.
/// </summary>
public class CLevelGui : CObject, IActionsReceiver, ITouchHierarchi, IEmptyTouched
{
	private const int ACTION_PAUSE = 1;
	private const int ACTION_SPEED = 2;
	private const int ACTION_WAVE = 3;
	private const int ACTION_RESUME = 4;
	private const int ACTION_RESTART = 5;
	private const int ACTION_MENU = 6;
	private const int ACTION_NEXT = 7;

	private const float Z = 0f;
	/// <summary>
	/// The dark layer is drawn at PANEL_Z + 1, and the panel's title, buttons and stars at PANEL_Z
	/// − 0.1.
	/// </summary>
	private const float PANEL_Z = -6f;

	private CLevelScene scene;
	private CTowersGui towers;
	private CBonusesGui bonuses;

	private CButton btnPause;
	private CButton btnSpeed;
	private CButton btnWave;
	private CSprite[] icons;
	private CDynamicText[] values;

	// Pause or end panel.
	private CSprite panel;
	private CStaticText title;
	private CTextButton[] panelButtons;
	private CSprite[] stars;
	/// <summary>
	/// Set once when the level stops playing, so the end panel opens only once and restart or menu
	/// skip the pause-panel-off event.
	/// </summary>
	private bool ended;

	public CLevelGui(CLevelScene _scene)
	{
		scene = _scene;

		// The buttons sit 40 px below the top, with their centres 40, 120 and 200 px from the
		// right edge.
		btnPause = makeButton(ACTION_PAUSE, 14, Render.getWidth() - 40f, Render.getHeight() - 40f);
		btnSpeed = makeButton(ACTION_SPEED, 15, Render.getWidth() - 120f, Render.getHeight() - 40f);
		btnWave = makeButton(ACTION_WAVE, 18, Render.getWidth() - 200f, Render.getHeight() - 40f);

		// Gold, lives and wave: an icon with its value on the right.
		icons = new CSprite[3];
		values = new CDynamicText[3];

		for (int i = 0; i < icons.Length; i++)
		{
			icons[i] = new CSprite(CMenuScene.SCENES_BIN, CMenuScene.SCENES_PNG);
			icons[i].setCamera(scene.getGuiCamera());
			icons[i].setFrame(19 + i);
			// Icon centres are at x = 40, 200 and 360; each value starts 30 px to the right of its
			// icon, e.g. at 70 for the first.
			icons[i].setPosite(40f + 160f * i - icons[i].getCenterX(), Render.getHeight() - 40f - icons[i].getCenterY(), Z);

			values[i] = new CDynamicText(scene.getNumsFont2());
			values[i].setCamera(scene.getGuiCamera());
			values[i].setHorAlign(E_HALIGN.LEFT);
			values[i].setPosite(70f + 160f * i, Render.getHeight() - 40f, Z);
		}

		towers = new CTowersGui(this);
		bonuses = new CBonusesGui(this);

		Fwk.getTouch().reg((IEmptyTouched)this);
		// The values get their texts here, before the first draw.
		process();
	}

	public override void release()
	{
		base.release();

		Fwk.getTouch().unreg((IEmptyTouched)this);

		towers.release();
		bonuses.release();
		btnPause.release();
		btnSpeed.release();
		btnWave.release();

		for (int i = 0; i < icons.Length; i++)
		{
			icons[i].release();
			values[i].release();
		}

		// closePanel also frees any pause or end panel that is still open.
		closePanel();
	}

	public CLevelScene getScene()
	{
		return scene;
	}

	public CLevel getLevel()
	{
		return scene.getLevel();
	}

	public CTowersGui getTowers()
	{
		return towers;
	}

	public CBonusesGui getBonuses()
	{
		return bonuses;
	}

	public void recreateTowers()
	{
		towers.recreate();
	}

	public void process()
	{
		CLevel level = getLevel();

		values[0].setText(level.getGold().ToString());
		values[1].setText(level.getLifes().ToString());
		// Shows the wave one-based and clamped to the total. E.g. with 10 waves, index 9 gives
		// "10/10", and index 10 still gives "10/10".
		values[2].setText(Mathf.Min(level.getWavesMgr().getCurWave() + 1, level.getWavesMgr().getWavesCount()) + "/" + level.getWavesMgr().getWavesCount());

		towers.process();
		bonuses.process();
		btnPause.process();
		btnSpeed.process();
		btnWave.process();

		// The match is over once the level stops playing.
		if (!ended && !level.isPlaying())
		{
			ended = true;
			// A pause panel open at that moment is closed, so the end panel replaces it.
			closePanel();
			openEnd();
		}

		// The Back key pauses the match.
		if (panel == null && Input.GetKeyDown(KeyCode.Escape) && isTouchEnabled())
			onAction(ACTION_PAUSE);
	}

	public void draw()
	{
		btnPause.draw();
		btnSpeed.draw();

		if (!getLevel().getWavesMgr().isEnded())
			btnWave.draw();

		for (int i = 0; i < icons.Length; i++)
		{
			icons[i].draw();
			values[i].draw();
		}

		towers.draw();
		bonuses.draw();

		if (panel != null)
		{
			scene.drawDark(PANEL_Z + 1f);
			panel.draw();
			title.draw();

			for (int i = 0; i < panelButtons.Length; i++)
				panelButtons[i].draw();

			if (stars != null)
				for (int i = 0; i < stars.Length; i++)
					stars[i].draw();
		}
	}

	/// <summary>
	/// The level stands still while the pause or end panel is open.
	/// </summary>
	public bool isPauseNeed()
	{
		return panel != null;
	}

	public bool isTouchEnabled()
	{
		return scene.isTouchEnabled();
	}

	/// <summary>
	/// Touches of the match itself: none while a panel of the scene or of this interface is open.
	/// </summary>
	public bool isPlayTouchEnabled()
	{
		return scene.isTouchEnabled() && panel == null && getLevel().isPlaying();
	}

	public bool isEmptyTouchEnabled()
	{
		return isPlayTouchEnabled();
	}

	public void onTouchBeginEmpty(Vector2 posite)
	{
		towers.onFieldTouch(Fwk.getTouch().getPosite2());
	}

	public void onTouchEndEmpty(Vector2 posite)
	{
	}

	public void onAction(int actId)
	{
		CLevel level = getLevel();

		if (actId == ACTION_PAUSE)
		{
			// Opens only during live play, so a pause press while a panel is open or after the
			// match has ended is ignored.
			if (isPlayTouchEnabled())
			{
				openPanel("pause", new string[] { "resume", "restart", "menu" }, new int[] { ACTION_RESUME, ACTION_RESTART, ACTION_MENU });
				level.getGame().getCollector().onLevelPausePanelOn();
			}
		}
		else if (actId == ACTION_SPEED)
		{
			// 1x, 2x, 4x and round again.
			if (isPlayTouchEnabled())
			{
				float scale = level.getScale() >= 4f ? 1f : level.getScale() * 2f;
				level.setScale(scale);
				// The frame follows the new scale: 15 for 1, 16 for 2, 17 for 4.
				setButtonFrame(btnSpeed, scale == 1f ? 15 : (scale == 2f ? 16 : 17));
			}
		}
		else if (actId == ACTION_WAVE)
		{
			if (isPlayTouchEnabled() && !level.getWavesMgr().isEnded())
				level.getWavesMgr().shiftTime();
		}
		else if (actId == ACTION_RESUME)
		{
			closePanel();
			level.getGame().getCollector().onLevelPausePanelOff();
		}
		else if (actId == ACTION_RESTART)
		{
			// The end panel was not opened by a pause, so the panel-off event is sent only while
			// the match is still running.
			if (!ended)
				level.getGame().getCollector().onLevelPausePanelOff();
			scene.refreshLevel();
		}
		else if (actId == ACTION_MENU)
		{
			if (!ended)
				level.getGame().getCollector().onLevelPausePanelOff();

			// A level opened from the editor returns to the select scene instead of the menu.
			if (scene.getEditor() != null)
				scene.getMgr().switchScene(typeof(CSelectScene));
			else
				scene.getMgr().switchScene(typeof(CMenuScene));
		}
		else if (actId == ACTION_NEXT)
		{
			CStore store = scene.getMgr().getStore();

			// After the last level the way goes back to the menu; a new episode begins with its
			// comic.
			if (store.getCurLevel() + 1 >= CStore.LEVELS_COUNT)
				scene.getMgr().switchScene(typeof(CMenuScene));
			else
			{
				// E.g. from level 9 the current level becomes 10, and 10 % 10 == 0 sends the
				// player to the comics scene first.
				store.setCurLevel(store.getCurLevel() + 1);

				if (store.getCurLevel() % 10 == 0)
					scene.getMgr().switchScene(typeof(CComicsScene));
				else
					scene.getMgr().switchScene(typeof(CLevelScene));
			}
		}
	}

	private void openEnd()
	{
		CLevel level = getLevel();

		// Only a win outside the editor gets the next button and the stars. A win in the editor
		// shows the win title with restart and menu only.
		if (level.isWin() && scene.getEditor() == null)
		{
			openPanel("win", new string[] { "next", "restart", "menu" }, new int[] { ACTION_NEXT, ACTION_RESTART, ACTION_MENU });

			stars = new CSprite[3];
			for (int i = 0; i < stars.Length; i++)
			{
				stars[i] = new CSprite(CMenuScene.SCENES_BIN, CMenuScene.SCENES_PNG);
				stars[i].setCamera(scene.getGuiCamera());
				// Earned stars take frame 23 and the rest take 22, e.g. two stars give 23, 23, 22.
				// The three sit 90 px apart around the screen centre, at 62% of the height.
				stars[i].setFrame(i < level.getStars() ? 23 : 22);
				stars[i].setPosite(Render.getHalfWidth() + (i - 1) * 90f - stars[i].getCenterX(), Render.getHeight() * 0.62f - stars[i].getCenterY(), PANEL_Z - 0.1f);
			}
		}
		else
			openPanel(level.isWin() ? "win" : "lose", new string[] { "restart", "menu" }, new int[] { ACTION_RESTART, ACTION_MENU });
	}

	private void openPanel(string titleKey, string[] keys, int[] actions)
	{
		towers.getUpgrader().resetTarget();

		panel = new CSprite(CMenuScene.SCENES_BIN, CMenuScene.SCENES_PNG);
		panel.setCamera(scene.getGuiCamera());
		panel.setFrame(13);
		panel.setPosite(Render.getHalfWidth() - panel.getCenterX(), Render.getHalfHeight() - panel.getCenterY(), PANEL_Z);

		title = new CStaticText(scene.getFont2());
		title.setCamera(scene.getGuiCamera());
		title.setColor(Color.black);
		title.setText(scene.getMgr().getText(titleKey));
		title.setPosite(Render.getHalfWidth(), Render.getHeight() * 0.78f, PANEL_Z - 0.1f);

		// Buttons in a column: centres at 45%, 32% and 19% of the height.
		panelButtons = new CTextButton[keys.Length];
		for (int i = 0; i < keys.Length; i++)
		{
			panelButtons[i] = new CTextButton(CMenuScene.SCENES_BIN, CMenuScene.SCENES_PNG, DB.SELECT_SND, null, scene.getFont1(), this, actions[i], -1, 7, 8, 7);
			panelButtons[i].setCamera(scene.getGuiCamera());
			panelButtons[i].getText().setText(scene.getMgr().getText(keys[i]));
			panelButtons[i].setTextDelta(panelButtons[i].getCenterX(), panelButtons[i].getCenterY(), 0);
			panelButtons[i].setPosite(Render.getHalfWidth() - panelButtons[i].getCenterX(), Render.getHeight() * (0.45f - 0.13f * i) - panelButtons[i].getCenterY(), PANEL_Z - 0.1f);
			panelButtons[i].enableTouch();
		}
	}

	private void closePanel()
	{
		// Returns at once when no panel is open, so process, release and openEnd's path can all
		// call it.
		if (panel == null)
			return;

		panel.release();
		title.release();

		for (int i = 0; i < panelButtons.Length; i++)
			panelButtons[i].release();

		if (stars != null)
			for (int i = 0; i < stars.Length; i++)
				stars[i].release();

		// title and panelButtons keep their released objects; panel == null is what marks the
		// panel closed for draw, isPauseNeed and the touch checks.
		panel = null;
		stars = null;
	}

	private CButton makeButton(int actId, int frame, float x, float y)
	{
		CButton btn = new CButton(CMenuScene.SCENES_BIN, CMenuScene.SCENES_PNG, DB.SELECT_SND, null, this, actId, -1, frame, frame, frame);
		btn.setCamera(scene.getGuiCamera());
		btn.setPosite(x - btn.getCenterX(), y - btn.getCenterY(), Z);
		btn.enableTouch();
		return btn;
	}

	private void setButtonFrame(CButton btn, int frame)
	{
		// Up, down and inactive all get the same frame, so the button looks the same in every
		// state.
		btn.setUpFrame(frame);
		btn.setDownFrame(frame);
		btn.setUnactiveFrame(frame);
	}
}
