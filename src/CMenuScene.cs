/*
 * Runs the menu scene as one main menu with at most one mode on top: episode pages, shop, settings
 * panel, a reset question or the friend-invite flow. Except during the invite, process runs the
 * menu first and then the current mode. draw layers the mode, the menu, the back button, the
 * settings panel and a message in that order. openMode and modeMenu switch modes, and closeMode
 * frees whatever a mode built. A single msg field holds the one open message and makes
 * isTouchEnabled false. The invite flow leaves the menu unprocessed and polls the invite plugin
 * step by step in processInvite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Menu scene: the main menu and its modes, the level select (episodes), the shop, the settings
/// panel and the Odnoklassniki invite.
/// </summary>
public class CMenuScene : CDarkScene, IActionsReceiver, ITouchHierarchi
{
	/// <summary>
	/// A resource pair loaded in addFiles and used for the buttons and panels here, in CEpisode and
	/// in CLevelGui.
	/// </summary>
	public const string SCENES_BIN = "@x/gui/scenes.bin";
	public const string SCENES_PNG = "@x/gui/scenes.png";

	/// <summary>
	/// Four episodes of ten levels: episode e holds levels e × 10 to e × 10 + 9, e.g. episode 2
	/// starts at level 20, shown as "21".
	/// </summary>
	private const int EPISODES_COUNT = 4;
	private const int LEVELS_COUNT = 10;

	private const int ACTION_BACK = 1;
	private const int ACTION_MUSIC = 2;
	private const int ACTION_SOUND = 3;
	/// <summary>
	/// The settings text buttons take ACTION_LANGUAGE + i, so ids 4, 5 and 6 must stay consecutive
	/// and in the order of the texts array in modeSettings.
	/// </summary>
	private const int ACTION_LANGUAGE = 4;
	private const int ACTION_RESET = 5;
	private const int ACTION_TELLFRIEND = 6;
	// CMainMenu's own id of the tell-a-friend action, which has no button in the menu itself.
	private const int MENU_TELLFRIEND = 7;

	private enum E_MODE
	{
		MENU,
		EPISODES,
		SHOP,
		SETTINGS,
		RESET,
		INVITE,
	}

	private enum E_INVITE
	{
		CONNECT,
		FRIENDS,
		SEND,
		ERROR,
	}

	/// <summary>
	/// Only one mode's objects exist at a time, because openMode frees the previous mode first.
	/// </summary>
	private E_MODE mode;
	private E_INVITE invite;
	private CMainMenu menu;
	private CScroll episodes;
	private CShop shop;
	private CButton btnBack;
	private CSprite settingsBack;
	private CButton btnMusic;
	private CButton btnSound;
	private CTextButton[] btnTexts;
	private CMessage msg;

	public CMenuScene(CScenesMgr mgr) : base(mgr)
	{
	}

	public override void addFiles(LinkedList<string> files)
	{
		files.AddLast("@x@/back.bin");
		files.AddLast("@x@/back.jpg");
		files.AddLast(DB.MENU_BIN);
		files.AddLast("@x/gui/menu.png");
		files.AddLast("@x@/country_back.bin");
		files.AddLast("@x@/country_back.png");
		files.AddLast("@x/gui/interface@small.bin");
		files.AddLast("@x/gui/interface@small.png");
		files.AddLast("@x@/panels.bin");
		files.AddLast("@x@/panels.png");
		files.AddLast(SCENES_BIN);
		files.AddLast(SCENES_PNG);
		files.AddLast(DB.SELECT_SND);
		files.AddLast(DB.CLICK_FAIL_SND);
		files.AddLast(DB.ITEM_BUY_SND);
	}

	public override void start()
	{
		base.start();

		menu = new CMainMenu(this);
		mode = E_MODE.MENU;

		getMgr().getGame().getDPBannerMgr().showBannerAfter();
	}

	public override void release()
	{
		base.release();

		// closeMode frees any mode objects and the open message before the menu itself is
		// released.
		closeMode();

		if (menu != null)
			menu.release();

		getMgr().getGame().getDPBannerMgr().hideBannerNow();
	}

	public override void process()
	{
		if (mode == E_MODE.INVITE)
		{
			// The menu waits in its own invite state; it is not processed here, since it would
			// call this method back.
			processInvite();
			return;
		}

		// The menu is processed under every other mode too; openMode only turns its touch and draw
		// flags off.
		menu.process();

		if (mode == E_MODE.MENU)
		{
			// A tap may land on the promo banner.
			if (Fwk.getTouch().isDown() && getMgr().getGame().getDPBannerMgr().isBannerShow())
				getMgr().getGame().getDPBannerMgr().onSuccessClick(Fwk.getTouch().getPosite2());
		}
		else if (mode == E_MODE.EPISODES)
			episodes.process();
		else if (mode == E_MODE.SHOP)
			shop.process();
		else if (mode == E_MODE.RESET)
		{
			if (msg.getIndex() >= 0)
			{
				// Answer 0 resets; progress is reset only when the first level has stars, and the
				// menu is built again, since its buttons depend on the progress.
				if (msg.getIndex() == 0 && getMgr().getStore().getLevelData(0).stars > 0)
				{
					// The event is raised before the progress is reset, and the reset is saved
					// before the scene switch.
					getMgr().getGame().getCollector().onResetProgress();
					getMgr().getGame().resetProgress();

					if (getMgr().getGame().getAchiver() != null)
						getMgr().getGame().getAchiver().reset();

					getMgr().getGame().save(false);
					getMgr().switchScene(typeof(CMenuScene));
				}

				// Any answer, reset or not, closes the message and returns to the settings panel,
				// which is still built underneath.
				freeMessage();
				mode = E_MODE.SETTINGS;
			}
		}

		// The Back key leaves any mode for the menu, unless a message is open.
		if (mode != E_MODE.MENU && msg == null && Input.GetKeyDown(KeyCode.Escape))
			modeMenu();
	}

	public override void draw()
	{
		if (mode == E_MODE.EPISODES)
			episodes.draw();
		else if (mode == E_MODE.SHOP)
			shop.draw();

		if (menu.enableDraw)
			menu.draw();

		if (btnBack != null)
			btnBack.draw();

		if (settingsBack != null)
		{
			drawDark(-1f);
			settingsBack.draw();
			btnMusic.draw();
			btnSound.draw();

			for (int i = 0; i < btnTexts.Length; i++)
				btnTexts[i].draw();
		}

		if (msg != null)
		{
			drawDark(-5f);
			msg.draw();
		}
	}

	public bool isTouchEnabled()
	{
		return msg == null;
	}

	public void onAction(int actId)
	{
		if (actId == ACTION_BACK)
			modeMenu();
		else if (actId == ACTION_MUSIC)
		{
			// The state is toggled first and then read back to pick the frame: 9 or 11 when on, 10
			// or 12 when off.
			Fwk.getMusMgr().setEnabled(!Fwk.getMusMgr().isEnabled());
			setToggleFrame(btnMusic, Fwk.getMusMgr().isEnabled() ? 9 : 10);
		}
		else if (actId == ACTION_SOUND)
		{
			Fwk.getSndMgr().setEnabled(!Fwk.getSndMgr().isEnabled());
			setToggleFrame(btnSound, Fwk.getSndMgr().isEnabled() ? 11 : 12);
		}
		else if (actId == ACTION_LANGUAGE)
		{
			// The scene is built again with the texts and fonts of the next language.
			getMgr().nextLanguage();
			// The new language is saved before the scene is rebuilt.
			getMgr().getGame().save(false);
			getMgr().switchScene(typeof(CMenuScene));
		}
		else if (actId == ACTION_RESET)
		{
			mode = E_MODE.RESET;
			newMessage(new CMessage(this, getMgr().getText("reset_question"), true, false));
		}
		else if (actId == ACTION_TELLFRIEND)
		{
			// modeMenu closes the settings panel and gives the menu its touches back before the
			// menu runs its own tell-a-friend action.
			modeMenu();
			menu.onAction(MENU_TELLFRIEND);
		}
	}

	public void modeMenu()
	{
		closeMode();
		mode = E_MODE.MENU;
		// Undoes the flags set by openMode, so the menu draws and takes touches again.
		menu.touchIsEnabled = true;
		menu.enableDraw = true;
	}

	public void modeEpisodes(int episode)
	{
		// openMode runs first, so the previous mode is freed before the pages are built.
		openMode(E_MODE.EPISODES);
		episodes = new CScroll(this, episode, typeof(CEpisode), EPISODES_COUNT);
	}

	public void modeShop(int page)
	{
		openMode(E_MODE.SHOP);
		shop = new CShop(this, page);
		getMgr().getGame().getCollector().onShopEnterByMenu();
	}

	public void modeSettings()
	{
		// Touch stays off for the menu, so only the panel and the back button answer.
		openMode(E_MODE.SETTINGS);
		// The menu stays drawn under the settings panel.
		menu.enableDraw = true;

		settingsBack = new CSprite(SCENES_BIN, SCENES_PNG);
		settingsBack.setFrame(13);
		settingsBack.setPosite(Render.getHalfWidth() - settingsBack.getCenterX(), Render.getHalfHeight() - settingsBack.getCenterY(), -2f);

		btnMusic = new CButton(SCENES_BIN, SCENES_PNG, DB.SELECT_SND, null, this, ACTION_MUSIC, -1, 9, 9, 9);
		setToggleFrame(btnMusic, Fwk.getMusMgr().isEnabled() ? 9 : 10);
		// The music and sound toggles sit at 40% and 60% of the width and 72% of the height, at z
		// −3 above the panel's −2.
		btnMusic.setPosite(Render.getWidth() * 0.4f - btnMusic.getCenterX(), Render.getHeight() * 0.72f - btnMusic.getCenterY(), -3f);
		btnMusic.enableTouch();

		btnSound = new CButton(SCENES_BIN, SCENES_PNG, DB.SELECT_SND, null, this, ACTION_SOUND, -1, 11, 11, 11);
		setToggleFrame(btnSound, Fwk.getSndMgr().isEnabled() ? 11 : 12);
		btnSound.setPosite(Render.getWidth() * 0.6f - btnSound.getCenterX(), Render.getHeight() * 0.72f - btnSound.getCenterY(), -3f);
		btnSound.enableTouch();

		// The first button shows the current language code in upper case, e.g. "en" becomes "EN".
		string[] texts = new string[] {
			getMgr().getLoc().getLanguage().ToUpper(),
			getMgr().getText("reset_progress"),
			getMgr().getText("tell_friend"),
		};
		btnTexts = new CTextButton[texts.Length];

		for (int i = 0; i < texts.Length; i++)
		{
			btnTexts[i] = new CTextButton(SCENES_BIN, SCENES_PNG, DB.SELECT_SND, null, getFont1(), this, ACTION_LANGUAGE + i, -1, 7, 8, 7);
			btnTexts[i].getText().setText(texts[i]);
			btnTexts[i].setTextDelta(btnTexts[i].getCenterX(), btnTexts[i].getCenterY(), 0);
			// Rows at 54%, 38% and 22% of the height.
			btnTexts[i].setPosite(Render.getHalfWidth() - btnTexts[i].getCenterX(), Render.getHeight() * (0.54f - 0.16f * i) - btnTexts[i].getCenterY(), -3f);
			btnTexts[i].enableTouch();
		}
	}

	public void modeOdnoclassnikiInvite()
	{
		// openMode is not called here: no back button is built, and the menu keeps its own flags
		// while processInvite runs alone.
		mode = E_MODE.INVITE;
		invite = E_INVITE.CONNECT;
		Plugins.getOdnoclassniki().checkConnection();
		// This is the wait message; a tap on it cancels the invite in processInvite.
		newMessage(new CMessage(this, getMgr().getText("connect"), false));
	}

	private void processInvite()
	{
		IOdnoclassniki odn = Plugins.getOdnoclassniki();

		// An answer on the error message ends the flow, whatever the plugin reports.
		if (invite == E_INVITE.ERROR)
		{
			if (msg.getIndex() >= 0)
				stopInvite();
		}
		// A tap on the wait message cancels the invite.
		else if (msg.getIndex() >= 0)
			stopInvite();
		else if (odn.getResult() == E_RESULT.FAIL || odn.getResult() == E_RESULT.CANCEL)
		{
			invite = E_INVITE.ERROR;
			newMessage(new CMessage(this, getMgr().getText("error_connection"), true));
		}
		else if (odn.getResult() == E_RESULT.SUCCESS)
		{
			if (invite == E_INVITE.CONNECT)
			{
				invite = E_INVITE.FRIENDS;
				odn.sendGetFriendsRequest(100);
			}
			else if (invite == E_INVITE.FRIENDS)
			{
				invite = E_INVITE.SEND;
				odn.inviteFriends(getFriendsIds(odn.unloadFriendsInfo()), getMgr().getText("odnoclassniki_invite"));
			}
			else
			{
				freeMessage();
				// mode goes back to MENU directly, and the menu object is kept, unlike in
				// stopInvite.
				mode = E_MODE.MENU;
				menu.inviteOKfriendsSuccess();
			}
		}
	}

	/// <summary>
	/// The menu is built again, since it stays in its invite state otherwise.
	/// </summary>
	private void stopInvite()
	{
		freeMessage();
		menu.release();
		menu = new CMainMenu(this);
		mode = E_MODE.MENU;
	}

	/// <summary>
	/// Comma-separated "uid" values of the friends list (JSON).
	/// </summary>
	private string getFriendsIds(string info)
	{
		string ids = string.Empty;
		string key = "\"uid\":\"";

		// Each match moves i past the key, and the id runs up to the next quote. E.g.
		// {"uid":"12"},{"uid":"34"} gives "12,34", with the next search starting inside the id
		// just read. With no key in info the result is empty.
		for (int i = info.IndexOf(key); i >= 0; i = info.IndexOf(key, i))
		{
			i += key.Length;
			if (ids.Length > 0)
				ids += ",";
			ids += info.Substring(i, info.IndexOf('"', i) - i);
		}

		return ids;
	}

	private void openMode(E_MODE _mode)
	{
		// closeMode runs first, so switching from one mode to another never leaves two modes'
		// objects alive.
		closeMode();
		mode = _mode;
		menu.touchIsEnabled = false;
		menu.enableDraw = false;

		btnBack = new CButton(SCENES_BIN, SCENES_PNG, DB.SELECT_SND, null, this, ACTION_BACK, -1, 0, 1, 0);
		btnBack.setPosite(50f - btnBack.getCenterX(), Render.getHeight() - 50f - btnBack.getCenterY(), -4f);
		btnBack.enableTouch();
	}

	private void closeMode()
	{
		// Every part is checked for null, so this works from any mode and from release.
		if (btnBack != null)
		{
			btnBack.release();
			btnBack = null;
		}

		if (episodes != null)
		{
			episodes.release();
			episodes = null;
		}

		if (shop != null)
		{
			shop.release();
			shop = null;
		}

		if (settingsBack != null)
		{
			settingsBack.release();
			settingsBack = null;
			// btnMusic, btnSound and btnTexts are built together with settingsBack, so they are
			// freed under the same check.
			btnMusic.release();
			btnSound.release();

			for (int i = 0; i < btnTexts.Length; i++)
				btnTexts[i].release();
		}

		freeMessage();
	}

	private void setToggleFrame(CButton btn, int frame)
	{
		btn.setUpFrame(frame);
		btn.setDownFrame(frame);
		btn.setUnactiveFrame(frame);
	}

	private void freeMessage()
	{
		if (msg != null)
		{
			msg.release();
			msg = null;
		}
	}

	private void newMessage(CMessage _msg)
	{
		freeMessage();
		msg = _msg;
		// Messages sit at z −10, centred on the screen; any earlier message is freed first.
		msg.setPositeZ(-10);
		msg.setPosite2(Render.getHalfWidth() - msg.getCenterX(), Render.getHalfHeight() - msg.getCenterY());
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// One page of the level select: ten levels of an episode with their stars; locked levels are
	/// closed.
	/// </summary>
	public class CEpisode : CObject3D, IScrolled, IActionsReceiver, ITouchHierarchi
	{
		private CScroll scroll;
		private int episode;
		private CStaticText title;
		private CTextButton[] levels;
		private CSprite[] stars;

		public CEpisode(CScroll _scroll, int _episode)
		{
			scroll = _scroll;
			episode = _episode;
			CStore store = scroll.getScene().getMgr().getStore();

			title = new CStaticText(scroll.getScene().getFont2());
			title.setColor(Color.black);
			title.setText(scroll.getScene().getMgr().getText("episode") + " " + (episode + 1));

			levels = new CTextButton[LEVELS_COUNT];
			stars = new CSprite[LEVELS_COUNT * 3];

			for (int i = 0; i < levels.Length; i++)
			{
				// The level index also serves as the button's action id, so onAction receives it
				// directly, e.g. episode 1, button 4 → level 14, labelled "15".
				int level = episode * LEVELS_COUNT + i;

				levels[i] = new CTextButton(SCENES_BIN, SCENES_PNG, DB.SELECT_SND, null, scroll.getScene().getFont2(), this, level, -1, 2, 3, 4);
				levels[i].getText().setText((level + 1).ToString());
				levels[i].setTextDelta(levels[i].getCenterX(), levels[i].getCenterY(), 0);
				levels[i].enableTouch();

				// Locked levels get an inactive button, and draw then leaves out their stars.
				if (store.getLevelData(level).locked)
					levels[i].disableActive();

				for (int j = 0; j < 3; j++)
				{
					stars[i * 3 + j] = new CSprite(SCENES_BIN, SCENES_PNG);
					// Level i's stars sit at indices i × 3 to i × 3 + 2. The first "stars" of them
					// take frame 6 and the rest take frame 5.
					stars[i * 3 + j].setFrame(j < store.getLevelData(level).stars ? 6 : 5);
				}
			}

			repeatPosite();
		}

		public override void release()
		{
			base.release();

			title.release();

			for (int i = 0; i < levels.Length; i++)
				levels[i].release();

			for (int i = 0; i < stars.Length; i++)
				stars[i].release();
		}

		public void draw()
		{
			title.draw();

			for (int i = 0; i < levels.Length; i++)
			{
				levels[i].draw();

				// Stars only under levels that are open.
				if (levels[i].isActiveEnabled())
					for (int j = 0; j < 3; j++)
						stars[i * 3 + j].draw();
			}
		}

		public void process()
		{
		}

		public bool isTouchEnabled()
		{
			return scroll.isTouchEnabled();
		}

		public void onAction(int actId)
		{
			// A level chosen becomes the current one and opens; a closed one answers -1.
			if (actId < 0)
				return;

			scroll.getScene().getMgr().getStore().setCurLevel(actId);
			scroll.getScene().getMgr().switchScene(typeof(CLevelScene));
		}

		protected override void onChangePosite(ref Vector3 newPosite)
		{
			base.onChangePosite(ref newPosite);

			// The null check skips layout when the position changes while levels is still null, as
			// during construction.
			if (levels != null)
			{
				title.setPosite(newPosite.x + Render.getHalfWidth(), Render.getHeight() * 0.85f, newPosite.z - 1f);

				// Two rows of five: centres at 16%, 33%, 50%, 67%, 84% of the width, 58% and 28% of
				// the height.
				for (int i = 0; i < levels.Length; i++)
				{
					// x follows the page position, so the page moves sideways with the scroll.
					// E.g. i = 7 is column 2, at 0.16 + 0.34 = 50% of the width, in the second
					// row.
					float x = newPosite.x + Render.getWidth() * (0.16f + 0.17f * (i % 5));
					float y = Render.getHeight() * (i < 5 ? 0.58f : 0.28f);

					levels[i].setPosite(x - levels[i].getCenterX(), y - levels[i].getCenterY(), newPosite.z - 1f);

					// The three stars sit one star width apart around the button centre, with each
					// star's max-Y edge on the button's min-Y edge.
					for (int j = 0; j < 3; j++)
						stars[i * 3 + j].setPosite(x + (j - 1) * stars[i * 3 + j].getSizeX() - stars[i * 3 + j].getCenterX(),
							levels[i].getPositeY() + levels[i].getMinY() - stars[i * 3 + j].getMaxY(), newPosite.z - 1f);
				}
			}
		}
	}
}
