/*
 * The main menu screen builds the play, episodes, shop and settings buttons, plus optional
 * achievement, score and social buttons, and routes their actions. It runs a small state machine.
 * Any state other than NONE disables touch and is driven frame by frame in process(), usually
 * through a modal CMessage whose index turns non-negative once the user picks. Rewards such as
 * connection checks, tell-a-friend results and a video-ad prompt add to the store's spectacles.
 * newMessage and freeMessage keep at most one message alive at a time.
 */
using Chartboost;
using System;
using UnityEngine;

public class CMainMenu: CObject, IActionsReceiver, ITouchHierarchi, IEMailAlgReceiver
{
	/// <summary>
	/// Both flags are public so callers can switch the menu off; touchIsEnabled feeds
	/// isTouchEnabled.
	/// </summary>
	public bool touchIsEnabled = true;
	public bool enableDraw = true;

	private const int ACTION_PLAY = 1;
	private const int ACTION_EPISODES = 2;
	private const int ACTION_SETTINGS = 3;
	private const int ACTION_SHOP = 4;
	private const int ACTION_ACHIVES = 5;
	private const int ACTION_SCORES = 6;
	private const int ACTION_TELLFRIEND = 7;
	private const int ACTION_FACEBOOK = 8;
	private const int ACTION_TWITTER = 9;
	
	/// <summary>
	/// NONE means idle; every other value blocks touch until process or a callback returns it to
	/// NONE.
	/// </summary>
	private E_STATE state;
	private CMenuScene scene;

	private CTextButton btnPlay;
	private CTextButton btnEpisode;
	private CTextButton btnShop;
	private CButton btnOptions;
	private CSprite back;
	private CPixel pixel;
	private CImage backTop;
	private CScaleButton btnAchis;
	private CScaleButton btnScores;
	private CScaleButton btnFacebook;
	private CScaleButton btnTwitter;
	
	private CMessage msg;
	private CEMailAlg emailAlg;

	private enum E_STATE
	{
		NONE,
		WAIT_PRESENT,
		MESSAGE,
		TELL_EMAIL,
		FACEBOOK_CHECK,
		TWITTER_CHECK,
		QUIT,
		TELL_ODNOKLASSNIKI,
		SHOW_VUNGLE,
	}
	
	public CMainMenu(CMenuScene _scene)
	{
		scene = _scene;
		
		back = new CSprite("@x@/back.bin", "@x@/back.jpg");
		back.setFrame(0);
		back.setPosite(0, 0, 0.02f);
		
		pixel = new CPixel(Utils.hexToColor(0xfcfcfa));
		backTop = new CImage(pixel.getTexture());
		backTop.setScale2(Render.getWidth(), Render.getHeight() - back.getSizeY() + 2);
		backTop.setPosite(0, back.getSizeY() - 2, 0.01f);
		
		btnPlay = new CTextButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, scene.getFont2(), this, ACTION_PLAY, -1, 4, 5, 0);
		btnPlay.getText().setText(scene.getMgr().getGame().getLoc().getText("play"));
		if (scene.getMgr().getFonts().isStandart())
			btnPlay.setTextDelta(btnPlay.getCenterX(), btnPlay.getCenterY(), 0);
		else
			btnPlay.setTextDelta(btnPlay.getCenterX(), btnPlay.getCenterY()+btnPlay.getSizeY()*0.07f, 0);
		btnPlay.enableTouch();
		
		btnEpisode = new CTextButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, scene.getFont2(), this, ACTION_EPISODES, -1, 0, 1, 0);
		btnEpisode.getText().setText(scene.getMgr().getGame().getLoc().getText("episodes"));
		if (scene.getMgr().getFonts().isStandart())
			btnEpisode.setTextDelta(btnEpisode.getCenterX() + btnEpisode.getSizeX()*0.05f, btnEpisode.getCenterY(), 0);
		else
			btnEpisode.setTextDelta(btnEpisode.getCenterX() + btnEpisode.getSizeX()*0.05f, btnEpisode.getCenterY()+btnEpisode.getSizeY()*0.05f, 0);
		btnEpisode.enableTouch();
		
		btnOptions = new CButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_SETTINGS, -1, 2, 3, 0);
		btnOptions.enableTouch();
		
		btnShop = new CTextButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, scene.getFont2(), this, ACTION_SHOP, -1, 6, 7, 0);
		btnShop.getText().setText(scene.getMgr().getGame().getLoc().getText("shop"));
		if (scene.getMgr().getFonts().isStandart())
			btnShop.setTextDelta(btnShop.getCenterX()-btnShop.getSizeX()*0.02f, btnShop.getCenterY()+btnShop.getSizeY()*0.05f, 0);
		else
			btnShop.setTextDelta(btnShop.getCenterX()-btnShop.getSizeX()*0.02f, btnShop.getCenterY()+btnShop.getSizeY()*0.07f, 0);
		btnShop.enableTouch();
		
		// The anchor is shifted left by 9 pixels per 960 of screen width, e.g. 0.52*960 - 9 =
		// 490.2 on a 960-wide screen.
		Vector2 pos = new Vector2(Render.getWidth()*0.52f - 9f*Render.getWidth()/960f, Render.getHeight()*0.55f);
		btnPlay.setPosite2(pos);
		btnEpisode.setPosite2(pos);
		btnShop.setPosite2(pos);
		btnOptions.setPosite2(pos);
		
		// With border 0.2, a corner button's centre sits 0.7 of its size in from the left or right
		// edge and down from the top edge.
		float border = 0.2f;

		// This may open the video-ad prompt and set SHOW_VUNGLE before the menu is first
		// processed.
		processVungle();
		processTapjoy();
		Debug.Log("PROCESS");

		if (scene.getMgr().getGame().isAchivesSupport())
		{
			btnAchis = new CScaleButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_ACHIVES, -1, 9, 9, 9);
			btnAchis.enableTouch();
			btnAchis.setPosite2(btnAchis.getSizeX()*(0.5f+border), Render.getHeight() - btnAchis.getSizeY()*(0.5f+border));
			
			btnScores = new CScaleButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_SCORES, -1, 8, 8, 8);
			btnScores.enableTouch();
			btnScores.setPosite2(Render.getWidth() - btnAchis.getSizeX()*(0.5f+border), Render.getHeight() - btnAchis.getSizeY()*(0.5f+border));
		}
		
		int sizeFrame = 10;
		// Social buttons appear at max level 5 (Facebook) and 10 (Twitter), and never when the
		// localisation's isRussian() holds.
		if (scene.getMgr().getGame().getStore().getMaxLevel() >= 5 && !scene.getMgr().getLoc().isRussian())
		{
			// A frame of 10 or 11 marks the reward as already claimed; 26 or 27 means it is still
			// unclaimed, and process swaps the frames on the first successful check.
			int frame = scene.getMgr().getStore().specsForFacebook?10:26;
			btnFacebook = new CScaleButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_FACEBOOK, -1, frame, frame, frame);
			btnFacebook.enableTouch();
			// With achievements, the Facebook button sits to the right of the achievements button;
			// otherwise it takes the top-left corner itself.
			if (scene.getMgr().getGame().isAchivesSupport())
				btnFacebook.setPosite2(btnAchis.getSizeX()*(1f+border) + btnFacebook.getSizeX()*(0.5f+border), Render.getHeight() - btnAchis.getSizeY()*(0.5f+border));
			else
				btnFacebook.setPosite2(btnFacebook.getSizeX()*(0.5f+border), Render.getHeight() - btnFacebook.getFrameSizeY(sizeFrame)*(0.5f+border));
		}
		
		if (scene.getMgr().getGame().getStore().getMaxLevel() >= 10 && !scene.getMgr().getLoc().isRussian())
		{
			int frame = scene.getMgr().getStore().specsForTwitter?11:27;
			btnTwitter = new CScaleButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_TWITTER, -1, frame, frame, frame);
			btnTwitter.enableTouch();
			// Twitter needs max level 10, which implies the Facebook condition, so btnFacebook
			// exists whenever this placement reads its size; the extra 0.4 border leaves a gap of
			// 0.2 button widths between the two.
			if (scene.getMgr().getGame().isAchivesSupport())
				btnTwitter.setPosite2(btnAchis.getSizeX()*(1f+border) + btnFacebook.getSizeX()*(1.5f+border*2f), Render.getHeight() - btnAchis.getSizeY()*(0.5f+border));
			else
				btnTwitter.setPosite2(btnFacebook.getSizeX()*(1.5f+border*2f), Render.getHeight() - btnFacebook.getFrameSizeY(sizeFrame)*(0.5f+border));
		}
		scene.getMgr().getGame().getCollector().onMainMenu();
	}
	
	public override void release()
	{
		base.release();
		
		btnPlay.release();
		btnEpisode.release();
		btnShop.release();
		btnOptions.release();
		backTop.release();
		pixel.release();
		// The score and achievement buttons exist only under achievement support, so release,
		// process and draw all check the same flag.
		if (scene.getMgr().getGame().isAchivesSupport())
		{
			btnScores.release();
			btnAchis.release();
		}		
		back.release();
		
		if (btnFacebook != null) btnFacebook.release();
		if (btnTwitter != null) btnTwitter.release();
		
		freeMessage();
		if (emailAlg != null)
			emailAlg.release();
	}
	
	public void process()
	{
		if (scene.getMgr().getGame().isAchivesSupport())
		{
			btnScores.process();
			btnAchis.process();
		}
		if (btnFacebook != null)
			btnFacebook.process();
		if (btnTwitter != null)
			btnTwitter.process(); 

		// isTouchEnabled already requires state NONE, so Escape is ignored while another modal
		// state is active.
		if (Input.GetKeyDown(KeyCode.Escape) && isTouchEnabled())
		{

			Chartboost.CBBinding.showInterstitial(null);
			state = E_STATE.QUIT;
			newMessage(new CMessage(scene, scene.getMgr().getText("exit_question"), true, false));
		}
		
		if (state == E_STATE.QUIT)
		{
			// Choice 0 confirms the exit: the game is saved before quitting. Any other choice just
			// closes the prompt.
			if (msg.getIndex() >= 0)
			{
				int choice = msg.getIndex();
				
				freeMessage();
				if (choice == 0)
				{
					scene.getMgr().getGame().save(false);
					Fwk.quit();
				}else
				{
					state = E_STATE.NONE;
				}
			}
		} else
		if (state == E_STATE.WAIT_PRESENT)
		{
			// Once the sender finishes, an error swaps the connecting message for an error
			// message; if the user dismisses the message first, the request is cancelled.
			if (scene.getMgr().getGame().getAchiver().getSender().isDone())
			{
				if (scene.getMgr().getGame().getAchiver().getSender().isHaveError())
				{
					state = E_STATE.MESSAGE;
					if (scene.getMgr().getGame().getAchiver().getSender().isHaveConnectionError())
						newMessage(new CMessage(scene, scene.getMgr().getText("error_connection"), true));
					else
						newMessage(new CMessage(scene, scene.getMgr().getText("error"), true));
				} else
				{
					freeMessage();
					state = E_STATE.NONE;
				}
			} else
			{
				if (msg.getIndex() >= 0)
				{
					freeMessage();
					scene.getMgr().getGame().getAchiver().getSender().cancelPresent();
					state = E_STATE.NONE;
				}
			}
		} else
		if (state == E_STATE.MESSAGE)
		{
			if (msg.getIndex() >= 0)
			{
				freeMessage();
				state = E_STATE.NONE;
			}
		} else
		if (state == E_STATE.TELL_EMAIL)
		{
			emailAlg.process();
		} else
		if (state == E_STATE.FACEBOOK_CHECK)
		{
			// NONE means the check started in onAction is still pending; the user can dismiss the
			// connecting message to abandon waiting.
			E_RESULT res = scene.getMgr().getGame().getCon().getResult();
			if (res != E_RESULT.NONE)
			{
				if (res == E_RESULT.SUCCESS) {
					// The 10-spectacle reward and the frame change happen only once; later
					// successful checks just open the page.
					if (!scene.getMgr().getStore().specsForFacebook) {
						scene.getMgr().getStore().specsForFacebook = true;
						scene.getMgr().getStore().spectacles += 10;
						btnFacebook.setUpFrame(10);
						btnFacebook.setDownFrame(10);
						Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
					}
					freeMessage();
					state = E_STATE.NONE;
					Application.OpenURL(((CUserConfig)Config.getUserConfig()).facebookUrl);
				} else {
					newMessage(new CMessage(scene, scene.getMgr().getText("error_connection"), true));
					state = E_STATE.MESSAGE;
				}
			} else
			{
				if (msg.getIndex() >= 0)
				{
					freeMessage();
					state = E_STATE.NONE;
				}
			}
		} else
		if (state == E_STATE.TWITTER_CHECK)
		{
			// Same flow as the Facebook check, but with the Twitter flag, frame 11 and Twitter's
			// address.
			E_RESULT res = scene.getMgr().getGame().getCon().getResult();
			if (res != E_RESULT.NONE)
			{
				if (res == E_RESULT.SUCCESS) {
					if (!scene.getMgr().getStore().specsForTwitter) {
						scene.getMgr().getStore().specsForTwitter = true;
						scene.getMgr().getStore().spectacles += 10;
						btnTwitter.setUpFrame(11);
						btnTwitter.setDownFrame(11);
						Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
					}
					freeMessage();
					state = E_STATE.NONE;
					Application.OpenURL(((CUserConfig)Config.getUserConfig()).twitterUrl);
				} else {
					newMessage(new CMessage(scene, scene.getMgr().getText("error_connection"), true));
					state = E_STATE.MESSAGE;
				}
			} else
			{
				if (msg.getIndex() >= 0)
				{
					freeMessage();
					state = E_STATE.NONE;
				}
			}
		} else
		if (state == E_STATE.TELL_ODNOKLASSNIKI)
		{
			// This state stays until inviteOKfriendsSuccess replaces it with MESSAGE.
			scene.process();
		} else
		if (state == E_STATE.SHOW_VUNGLE)
		{
			if (msg.getIndex() >= 0)
			{
				int choice = msg.getIndex();
				freeMessage();
				// Choice 0 shows the ad and credits 100 spectacles right away; either choice
				// returns to NONE.
				if (choice == 0)
				{
					Plugins.getVungle().showAd();
					scene.getMgr().getStore().spectacles += 100;
					state = E_STATE.NONE;
				} else
				{
					state = E_STATE.NONE;
				}
			}
		}
	}

	public void onEMailSuccess()
	{
		// At most three rewards of 10 each are paid; the counter is shared with
		// inviteOKfriendsSuccess.
		if (scene.getMgr().getStore().specsTellFriendCount < 3)
		{
			scene.getMgr().getStore().specsTellFriendCount++;
			scene.getMgr().getStore().spectacles += 10;
			Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
		}
	}
	
	/// <summary>
	/// Ends TELL_EMAIL and drops the email flow, so draw and release skip it afterwards.
	/// </summary>
	public void onEMailEnd()
	{
		state = E_STATE.NONE;
		emailAlg.release();
		emailAlg = null;
	}

	public void draw()
	{
		btnPlay.draw();
		btnEpisode.draw();
		btnShop.draw();
		btnOptions.draw();
		backTop.draw();

		
		if (btnFacebook != null)
			btnFacebook.draw();
		if (btnTwitter != null)
			btnTwitter.draw();
			
		if (scene.getMgr().getGame().isAchivesSupport())
		{
			btnScores.draw();
			btnAchis.draw();
		}
		back.draw();
		
		if (msg != null)
			msg.draw();
		
		if (emailAlg != null)
			emailAlg.draw();
	}
	
	public void onAction(int actId)
	{
		if (actId == ACTION_EPISODES)
		{
			scene.modeEpisodes(scene.getMgr().getStore().getCurEpisode());
		} else
		if (actId == ACTION_SETTINGS)
		{
			scene.modeSettings();
		} else
		if (actId == ACTION_PLAY)
		{
			// Every tenth level, e.g. 10 or 20, including level 0, opens the comics scene instead
			// of the level.
			if (scene.getMgr().getStore().getCurLevel()%10 == 0)
				scene.getMgr().switchScene(typeof(CComicsScene));
			else
				scene.getMgr().switchScene(typeof(CLevelScene));
		} else
		if (actId == ACTION_SHOP)
		{
			scene.modeShop(-1);
		} else
		if (actId == ACTION_ACHIVES)
		{
			scene.getMgr().getGame().getCollector().onAchievementsClick();
			scene.getMgr().getGame().getAchiver().getSender().presentAchives();
			state = E_STATE.WAIT_PRESENT;
			newMessage(new CMessage(scene, scene.getMgr().getText("connect"), false));
		} else
		if (actId == ACTION_SCORES)
		{
			scene.getMgr().getGame().getCollector().onScoresClick();
			scene.getMgr().getGame().getAchiver().getSender().presentScores();
			state = E_STATE.WAIT_PRESENT;
			newMessage(new CMessage(scene, scene.getMgr().getText("connect"), false));
		} else
		if (actId == ACTION_TELLFRIEND)
		{
			if (scene.getMgr().getLoc().isRussian())
			{
				state = E_STATE.TELL_ODNOKLASSNIKI;
				scene.modeOdnoclassnikiInvite();
			} else
			{
				state = E_STATE.TELL_EMAIL;
				emailAlg = new CEMailAlg(scene, this);
			}
		} else
		if (actId == ACTION_FACEBOOK)
		{
			scene.getMgr().getGame().getCon().check();
			state = E_STATE.FACEBOOK_CHECK;
			newMessage(new CMessage(scene, scene.getMgr().getText("connect"), false));
		} else
		if (actId == ACTION_TWITTER)
		{
			scene.getMgr().getGame().getCon().check();
			state = E_STATE.TWITTER_CHECK;
			newMessage(new CMessage(scene, scene.getMgr().getText("connect"), false));
		}
	}
	
	public void onEMailMessage(CMessage msg)
	{
		// Centres a message raised by the email flow and puts it at the same front depth as
		// newMessage uses.
		msg.setPosite2(new Vector2(Render.getHalfWidth(), Render.getHalfHeight()) - msg.getCenter2());
		msg.setPositeZ(-10);
	}

	
	
	public bool isTouchEnabled()
	{
		return scene.isTouchEnabled() && state == E_STATE.NONE && touchIsEnabled;
	}

	/// <summary>
	/// Safe to call with no message, which lets every state exit call it.
	/// </summary>
	private void freeMessage()
	{
		if (msg != null)
		{
			msg.release();
			msg = null;
		}
	}
	
	/// <summary>
	/// Any earlier message is released first, so a new prompt replaces the old one rather than
	/// stacking.
	/// </summary>
	private void newMessage(CMessage _msg)
	{
		freeMessage();
		msg = _msg;
		msg.setPositeZ(-10);
		msg.setPosite2(Render.getHalfWidth()-msg.getCenterX(), Render.getHalfHeight()-msg.getCenterY());
	}
	
	public void inviteOKfriendsSuccess()
	{
		newMessage(new CMessage(scene, scene.getMgr().getText("odnoclassniki_invite_sended"), true));
		state = E_STATE.MESSAGE;

		scene.getMgr().getGame().getGan().onTellOdnoclassnikiFriendsSuccess();
		
		if (scene.getMgr().getStore().specsTellFriendCount < 3)
		{
			scene.getMgr().getStore().specsTellFriendCount++;
			scene.getMgr().getStore().spectacles += 10;
			// The reward sound plays only when this invite brings the count to three, not on the
			// earlier rewards.
			if (scene.getMgr().getStore().specsTellFriendCount >= 3)
			{
				Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
			}
		}
	}

	public void processVungle()
	{
	    IVungle vungle = Plugins.getVungle();
        DateTime now = System.DateTime.Now;
		DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		// Hours since the Unix epoch in UTC: with a last show at 1000.0 and now 1012.5, the
		// difference is 12.5, which exceeds 12 and opens the prompt.
		TimeSpan sinceEpoch = now.ToUniversalTime() - epoch;
		double hours = sinceEpoch.TotalHours;
		Debug.Log("mydebug vungle diff "+(hours - vungle.getLastShowHours()));
		if (hours - vungle.getLastShowHours() > 12 && vungle.isVideoAvailable())
		{
			Debug.Log("mydebug play vungle");
            newMessage(new CMessage(scene, scene.getMgr().getText("vungle"), true, false));
            state = E_STATE.SHOW_VUNGLE;
            // The time is recorded when the prompt is offered, so declining still waits another 12
            // hours.
            vungle.setLastShowHours(hours);
		}
	}

	public void processTapjoy()
	{
		// Points earned since the last grab are added straight to spectacles each time the menu is
		// constructed.
		int points = Plugins.getTapjoy().grabEarnedPoints();
		scene.getMgr().getStore().spectacles += points;
	}
}
