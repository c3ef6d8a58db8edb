/*
 * Gives nearby towers an acceleration aura. updateAura first removes the aura from the towers it
 * last covered. Unless this tower is blocked, it then finds the other towers within the data
 * radius, skipping every CCapitanTower, and adds the aura to each. The aura is refreshed on
 * activation, after loading, on a hex change, and on disable or enable, and it is removed on
 * release. A static list of activated captains lets only the first one play the periodic sound.
 */
using UnityEngine;
using System.Collections.Generic;


public class CCapitanTower : CStayTower
{
	private class CFindTowers : CGridFinder
	{
		public CFindTowers( Vector2 pos ) : base( pos ) {}
		
		public override void setTarget( IParty party )
		{                                                                                     
			base.setTarget(party);
			// Matches towers only and skips every CCapitanTower, so captains never boost one
			// another.
			actual = party.getType() == E_PARTY.TOWER && party.GetType() != typeof(CCapitanTower);
		}
						
		public override bool isTargetActual()
		{
			return actual;
		}
		
		public override float getTargetPriority()
		{
			return getDistance();
		}

        public override bool isHighAccuracy()
        {
            return false;
        }


		private bool actual;
	}


	public CCapitanTower( CLevel _level, string dataName ) : base( _level, dataName )
	{
        soundTime = Rand.getFloat( 3.0f, 5.0f );
	}


    /// <summary>
    /// Shared by all instances; only its first entry plays the sound.
    /// </summary>
    private static LinkedList<CTower> capitans = new LinkedList<CTower>();


	public override void release()
	{
		if ( !isReleased() )
		{
			base.release();
			
			// Only activated towers were added to capitans and handed out auras, so only they undo
			// both.
			if ( isActivated() )
			{
				for ( LinkedListNode<IGridParty> tower = auraTowers.First; tower != null; tower = tower.Next )
				{
					((CTower)tower.Value).removeAccelAura( this );
				}
				
                capitans.Remove( this );
			}
		}
	}


	public override void activate()
	{
		base.activate();

		updateAura();

        capitans.AddLast( this );
	}


	public override void pauseOn()
	{
		base.pauseOn();

        if ( sound != null && sound.isPlaying() )
            sound.pause();
    }

    public override void pauseOff()
    {
        base.pauseOff();

        if ( sound != null && sound.isPaused() )
            sound.resume();
        }

    public override void process()
	{
		base.process();

        // The countdown runs only while no captain sound is playing, so the next sound starts 3 to
        // 5 seconds after the last one ends.
        if ( !isBlocked() && capitans.Count > 0 && capitans.First.Value == this )
        {
            if ( sound == null || !sound.isPlaying() )
            {
                soundTime -= Timer.delta;
                if ( soundTime <= 0.0f )
                {
                    sound = Fwk.getSndMgr().playSound( DB.CAPITAN_SND );
                    soundTime = Rand.getFloat( 3.0f, 5.0f );
        }
		}
    }
    }
    

	public override float getWeightKoef()
	{
		return 0;
	}


	public void updateAura()
	{
		if ( isActivated() )
		{
			// Removing the aura before the new search means towers that are now out of range lose
			// it.
			if ( auraTowers != null )
			{
				for ( LinkedListNode<IGridParty> tower = auraTowers.First; tower != null; tower = tower.Next )
				{
					((CTower)tower.Value).removeAccelAura( this );
				}
				auraTowers.Clear();
			}
			// A blocked captain gives no aura, and its list stays empty until it is enabled again.
			if ( !isBlocked() )
			{
				auraTowers = getGrid().findAllTargets( getData<CCapitanTowerData>().radius, new CFindTowers( getPosite2() ) );

				for ( LinkedListNode<IGridParty> tower = auraTowers.First; tower != null; tower = tower.Next )
				{
					((CTower)tower.Value).addAccelAura( getData<CCapitanTowerData>().auraKoef, this );
				}
			}
		}
	}


    public override void postLoad()
    {
        base.postLoad();

        updateAura();
    }


	protected override void onChangeHex(ref SHex newHex)
	{
		base.onChangeHex(ref newHex);
		
		updateAura();
	}


	protected override void onDisable()
	{
		base.onDisable();
		
		updateAura();
	}
	
	protected override void onEnable()
	{
		base.onEnable();
		
		updateAura();
	}


	private LinkedList<IGridParty> auraTowers = new LinkedList<IGridParty>();

	private CSound sound;

	private float soundTime;
}
