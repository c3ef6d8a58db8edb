/*
 * Takes a tower out of play for a while. block lifts the tower upward until it is above the screen
 * height, holds it there while a timer fills, then lowers it and enables it again. A four-state
 * enum drives process. While blocked, the tower skips its own processing and drawing, and only the
 * rotater and timer are shown. onDisable and onEnable switch the graph and restart the level's
 * moves, and a fall effect is spawned on landing.
 */
using UnityEngine;


public class CBlockTower : CTower
{
    private enum E_STATE
    {
        NORMAL,
        UP,
        WAIT,
        DOWN
    }

	private const float BLOCK_SPEED = 10.0f;


	public CBlockTower( CLevel _level, string dataName ) : base( _level, dataName )
	{
		rotater = new CSprite( DB.ROTATER_BIN, DB.ROTATER_PNG );
		rotater.setAnim( 0 );
        rotater.playAnim( true );

        rotater.setGraphics( _level.getFrontGraphics() );

        timer = new CBlockTimer( getLevel().getGrid() );
        timer.setGraphics( getLevel().getPlainGraphics() );
	}


	public override void release()
	{
		if ( !isReleased() ) 
		{
			base.release();

			rotater.release();
            timer.release();
		}
	}


	public override void draw()
	{
		if ( isBlocked() )
		{
			rotater.draw();
			timer.draw();
		}
		else
		{
			base.draw();
		}
	}

	public override void process()
	{
		if ( blocked )
		{
			// Checking for WAIT keeps this branch running after the time reaches zero, so the
			// switch to DOWN still happens.
			if ( blockTimeLeft > 0.0f || state == E_STATE.WAIT )
			{
				blockTimeLeft -= Timer.delta;
				
				if ( blockTimeLeft < 0.0f )
					blockTimeLeft = 0.0f;
				
				// Descent starts just early enough to land as the block ends. At BLOCK_SPEED hex
				// lengths per second, a height of 20 hex lengths takes 2 s, so DOWN begins once
				// blockTimeLeft is 2 or less.
				if ( state == E_STATE.WAIT && blockTimeLeft <= getPositeZ()/(BLOCK_SPEED*getGrid().getHexLength()) )
				{
					state = E_STATE.DOWN;
				}
				
				// Example: a blockTimeMax of 8 and a blockTimeLeft of 2 give a fill of 0.75.
				timer.setPercent( 1.0f-blockTimeLeft/blockTimeMax );
			}
			
			if ( state == E_STATE.UP )
			{
				setPositeZ( getPositeZ()+BLOCK_SPEED*getGrid().getHexLength()*Timer.delta );
				if ( getPositeZ()+getMinY() > Render.getHeight() )
				{
					state = E_STATE.WAIT;
				}
			}
			else if ( state == E_STATE.DOWN )
			{
				setPositeZ( getPositeZ()-BLOCK_SPEED*getGrid().getHexLength()*Timer.delta );
				if ( getPositeZ() <= 0.0f )
				{
					setPositeZ( 0.0f );
					state = E_STATE.NORMAL;
					onEnable();
					
					CFall fall = new CFall( getLevel(), string.Empty );
					fall.setPosite( getPositeX(), getPositeY()-0.01f, getPositeZ() );
					fall.activate();
				}
			}
			
			rotater.process();
			rotater.setPosite( getPosite() );
		}
		else
		{
			base.process();
		}
	}


	public override void block( float blockTime )
	{
		// A call made while the tower is already blocked is ignored, so the running block time is
		// neither reset nor extended.
		if ( !blocked )
		{
			blockTimeLeft = blockTime;
            blockTimeMax = blockTime;

            timer.setPercent( 0.0f );

			state = E_STATE.UP;

			onDisable();
		}
	}

	public override bool isBlocked()
	{
		return blocked;
	}


	/// <summary>
	/// Counterpart of onEnable, which sets blocked back and calls the graph's block instead of
	/// unblock.
	/// </summary>
	protected virtual void onDisable()
	{
		blocked = true;
		
		getGraph().unblock( this, true );
		
		rotater.setPosite( getPosite() );
        rotater.setRotate2( Rand.getFloat( -10.0f, 10.0f ) );

		// Clears the upgrader target when that target is this tower.
		if ( getLevel().getGui().getTowers().getUpgrader().getTarget() != null && getLevel().getGui().getTowers().getUpgrader().getTarget().getId() == getId() )
		{
			getLevel().getGui().getTowers().getUpgrader().resetTarget();
		}
		getLevel().restartMoves();
	}
	
	protected virtual void onEnable()
	{
		blocked = false;
		
		getGraph().block( this, true );
		
		rotater.setPosite( getPosite() );
		getLevel().restartMoves();
	}


    protected override void onChangePosite(ref Vector3 newPosite)
    {
        base.onChangePosite(ref newPosite);

        // The constructor assigns timer only after the base constructor has run, so timer can
        // still be null here.
        if ( timer != null )
            timer.setPosite( newPosite.x, newPosite.y, DB.LAYER_TIMER );
    }


	private CSprite rotater;

	private CBlockTimer timer;

	private E_STATE state;

	private float blockTimeLeft;

	private float blockTimeMax;

	private bool blocked;
}
