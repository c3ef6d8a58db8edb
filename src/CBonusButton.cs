/*
 * Turns a bonus tap button into a two-faced card driven by the mode manager. When isBonusReloaded
 * becomes true, process squeezes the button's X scale down and back up through BACK_ROT1 and
 * BACK_ROT2 into a locked face with touch off, where an arrow sprite turns with getBonusPercent.
 * When isBonusReloaded turns false it flips back the same way through FRONT_ROT1 and FRONT_ROT2
 * and restores the normal frames and touch. The price ticket shows on the normal face and the
 * arrow on the locked face.
 */
using System;
using UnityEngine;

public class CBonusButton : CTapButton {
	
	private enum E_STATE {
		ACTIVE,
		BACK_ROT1, BACK_ROT2, LOCKED,
		FRONT_ROT1, FRONT_ROT2,
	}

	private const float HALF_ROT_TIME = 0.1f;
	private const float MIN_SCALE = 0.2f;

	private CSprite arrow;
	private CTicket ticket;
	private Type bonusType;
	private CModesMgr modesMgr;

	private E_STATE state;
	private float curTime;

	private int upFrame;
	private int blockFrame;

	public CBonusButton( CLevel level, Type _bonusType, int _price, IActionsReceiver _receiver, int _actionId, int _unActId, int _upFrame )
					   : base( "@x/gui/interface@small.bin", "@x/gui/interface@small.png", DB.SELECT_SND, DB.CLICK_FAIL_SND, _receiver, _actionId, _unActId, _upFrame, _upFrame - 28 + 85 ) {
		arrow = new CSprite( "@x/gui/interface@small.bin", "@x/gui/interface@small.png" );
		arrow.setFrame( 37 );

		bonusType = _bonusType;
		modesMgr = level.getModesMgr();

		ticket = new CTicket( level.getScene(), _price, true );
		
		upFrame = _upFrame;
		// Uses the same offset as the unactive frame passed to the base constructor, so FRONT_ROT2
		// can restore both original frames.
		blockFrame = _upFrame - 28 + 85;

		repeatPosite();
	}

	public override void release() {
		base.release();

		arrow.release();
		ticket.release();		
	}

	public override void draw() {
		base.draw();

		// These three states cover the locked face, including the half-turns on either side of it.
		if(state == E_STATE.LOCKED || state == E_STATE.FRONT_ROT1 || state == E_STATE.BACK_ROT2) {
			arrow.draw();
		} else {
			ticket.draw();
		}
	}

	public override void process() {
		base.process();
		arrow.process();

		if(state == E_STATE.ACTIVE) {
			if(modesMgr.isBonusReloaded( bonusType )) {
				setUpFrame( 35 );
				setUnactiveFrame( 35 );
				// Touch stays off for the whole flip and lock, so the bonus can't be tapped until
				// FRONT_ROT2 ends.
				disableTouch();

				state = E_STATE.BACK_ROT1;
				curTime = HALF_ROT_TIME;
			}
		} else if(state == E_STATE.BACK_ROT1) {
			curTime -= Timer.delta;
			if(curTime <= 0) {
				setScaleX( MIN_SCALE );

				state = E_STATE.BACK_ROT2;
				curTime = HALF_ROT_TIME;
			} else {
				// Shrinks from 1 to MIN_SCALE over HALF_ROT_TIME: at curTime 0.05 the scale is 0.2
				// + 0.8 * 0.5 = 0.6.
				setScaleX( MIN_SCALE + 0.8f * ( curTime / HALF_ROT_TIME ) );
			}
		} else if(state == E_STATE.BACK_ROT2) {
			curTime -= Timer.delta;
			if(curTime <= 0) {
				setScaleX( 1 );

				state = E_STATE.LOCKED;
			} else {
				setScaleX( MIN_SCALE + 0.8f * ( 1 - curTime / HALF_ROT_TIME ) );
			}
		} else if(state == E_STATE.LOCKED) {
			if(!modesMgr.isBonusReloaded( bonusType )) {
				state = E_STATE.FRONT_ROT1;
				arrow.setRotate2( 0 );

				curTime = HALF_ROT_TIME;
			} else {
				// A percent of 0.25 turns the arrow 90 degrees.
				arrow.setRotate2( 360 * modesMgr.getBonusPercent( bonusType ) );
			}
		} else if(state == E_STATE.FRONT_ROT1) {
			curTime -= Timer.delta;
			if(curTime <= 0) {
				setScaleX( MIN_SCALE );

				state = E_STATE.FRONT_ROT2;
				curTime = HALF_ROT_TIME;
			} else {
				setScaleX( MIN_SCALE + 0.8f * ( curTime / HALF_ROT_TIME ) );
			}
		} else if(state == E_STATE.FRONT_ROT2) {
			curTime -= Timer.delta;
			if(curTime <= 0) {
				setScaleX( 1 );

				state = E_STATE.ACTIVE;
				setUpFrame( upFrame );
				setUnactiveFrame( blockFrame );
				enableTouch();
			} else {
				setScaleX( MIN_SCALE + 0.8f * ( 1 - curTime / HALF_ROT_TIME ) );
			}			
		}
	}

	protected override void onChangeCamera() {
		base.onChangeCamera();

		if(arrow != null) {
			arrow.setCamera( getCamera() );
			ticket.setCamera( getCamera() );
		}
	}

	protected override void onChangeScale( ref Vector3 scale ) {
		base.onChangeScale( ref scale );

		if(arrow != null) {
			arrow.setScale( scale );
		}
	}

	protected override void onChangePosite( ref Vector3 newPosite ) {
		base.onChangePosite( ref newPosite );

		if(arrow != null) {
			arrow.setPosite( newPosite.x, newPosite.y, newPosite.z - 0.01f );

			// Places the ticket at 65% of the width and, reusing MIN_SCALE, 20% of the height from
			// the button's minimum corner.
			ticket.setPosite( getPositeX() + getMinX() + getSizeX() * 0.65f,
							  getPositeY() + getMinY() + getSizeY() * MIN_SCALE,
                              newPosite.z - 0.01f);
		}
	}
}
